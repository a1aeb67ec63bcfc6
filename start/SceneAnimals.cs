using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void AnimalsScene()
    {
        // Rescue animals: the first page (counts and the two list buttons) under the wait-save and
        // saved lists, which open over it. Its scene data is set before it wakes, as the scene held it.
        GameObject root = new GameObject("Animals");
        root.SetActive(false);
        UIAnimalsManager animals = root.AddComponent<UIAnimalsManager>();
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        prefabs.transform.SetParent(root.transform, false);

        UIAnimalFirstView first = animals.panel_animalInfo.firstView;
        first.btn_back.text = "返回";
        first.btn_saved.text = "已解救的动物";
        first.btn_waitSave.text = "解救动物";

        // The wait-save list: a cell per animal, its button the animal's name; the saving screen
        // (the animal to tap until its cage breaks, then the success dialog) opens over it.
        // The lists are built from their own roots: the loader's fill does not reach that deep.
        UIWaitSaveAnimalsViewController wait = animals.panel_waitAnimals = Rebuild(animals.panel_waitAnimals);
        UISavingAnimalViewController saving = wait.savingViewController = Rebuild(wait.savingViewController);
        wait.waitSaveView.btn_back.text = "返回";
        wait.waitSaveView.btn_gotoSaved.text = "查看已解救";
        AnimalTable(wait.gridView, AnimalCell<UIWaitSaveAnimalItem>(prefabs));
        wait.gridView.transform.SetParent(wait.waitSaveView.transform, false);
        foreach (Component part in new Component[] { saving.savingView, saving.savedDialog, saving.rawimg_animal })
        {
            part.transform.SetParent(saving.view.transform, false);
        }
        saving.view.transform.SetParent(wait.waitSaveView.transform, false);
        UISavingAnimalView savingView = saving.savingView;
        // The tap hint's ripple.
        savingView.guidance.rect_ripple = (RectTransform)new GameObject("Ripple").transform;
        savingView.guidance.rect_ripple.SetParent(savingView.guidance.transform, false);
        savingView.btn_cancel.text = "取消";
        for (int i = 0; i < 2; i++)
        {
            GameObject crack = new GameObject("Crack" + i);
            crack.transform.SetParent(saving.savingView.transform, false);
            savingView.crackList.Add(crack.AddComponent<Image>());
        }
                saving.savedDialog.btn_ok.text = "确定";
        saving.view.gameObject.SetActive(false);
        wait.waitSaveView.gameObject.SetActive(false);

        // The saved list: a toggle per animal in one group, the chosen one shown with its
        // introduction buttons. Its controller lives on the list, so it loads each time the list opens.
        UISavedAnimalsViewController saved = animals.panel_savedAnimals = Rebuild(animals.panel_savedAnimals);
        UISavedAnimalsView savedView = saved.savedView;
        savedView.transform.SetParent(root.transform, false);
        saved.transform.SetParent(savedView.transform, false);
        savedView.btn_back.text = "返回";
        savedView.btn_info.text = "动物介绍";
        savedView.btn_info2.gameObject.SetActive(false);
        AnimalTable(saved.gridView, AnimalCell<UISavedAnimalItem>(prefabs));
        UIAnimalIntroductionView info = saved.animalInfoViewController.animalInfoView;
        info.btn_close.text = "关闭";
        info.gameObject.SetActive(false);
        savedView.gameObject.SetActive(false);
        root.SetActive(true);
    }

    /// <summary>A fresh copy of a part, in the old one's place.</summary>
    static T Rebuild<T>(T old) where T : Component
    {
        GameObject go = new GameObject(old.name);
        go.SetActive(false);
        T part = go.AddComponent<T>();
        part.transform.SetParent(old.transform.parent, false);
        go.SetActive(true);
        Object.DestroyImmediate(old.gameObject);
        return part;
    }

    static T AnimalCell<T>(GameObject prefabs) where T : Component
    {
        GameObject cell = new GameObject(typeof(T).Name);
        cell.transform.SetParent(prefabs.transform, false);
        return cell.AddComponent<T>();
    }

    /// <summary>A grid of animals, three across.</summary>
    static void AnimalTable(GridView grid, BaseTableViewCell cell)
    {
        ((RectTransform)grid.scroll.transform).sizeDelta = new Vector2(600, 400);
        grid.cellSize = new Vector2(200, 200);
        grid.cellPrefab = cell;
    }
}
