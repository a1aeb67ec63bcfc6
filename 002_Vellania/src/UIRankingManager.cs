/*
 * Switches between a points ranking and a rescued-animal ranking with two toggles. Turning a
 * toggle on shows its panel, moves the toggle to its selected position and requests that panel's
 * ranking type; one shared action sends the replies.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

public class UIRankingManager : UIPanel
{
    public ToggleGraphics tog_point;
    public UIPanelRanking pointRanking;
    public ToggleGraphics tog_animal;
    public UIPanelRanking animalRanking;

    ActionRanking action_ranking;

    protected override void Awake()
    {
        base.Awake();
        // Listeners are added in Awake, which runs before the first OnEnable, so toggle changes
        // made there reach them.
        tog_point.onValueChanged.AddListener(OnPointRanking);
        tog_animal.onValueChanged.AddListener(OnAnimalRanking);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Reopening reloads the selected ranking; with neither toggle on, turning points on leaves
        // loading to its listener.
        if (tog_point.isOn)
        {
            OnPointRanking(tog_point.isOn);
        }
        else if (tog_animal.isOn)
        {
            OnAnimalRanking(tog_animal.isOn);
        }
        else
        {
            tog_point.isOn = true;
        }  
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Both panels are hidden so OnEnable can show the selected one again.
        pointRanking.SetActive(false);
        animalRanking.SetActive(false);
    }

    void Update()
    {
    }

    private void OnPointRanking(bool isOn)
    {
        pointRanking.SetActive(isOn);
        // A selected toggle sits at x 5 and an unselected one at x 28.
        tog_point.rectTransform.anchoredPosition = isOn ? new Vector2(5, 0) : new Vector2(28, 0);
        if (isOn)
        {
            RequestRanking(pointRanking);
        }
    }

    private void OnAnimalRanking(bool isOn)
    {
        animalRanking.SetActive(isOn);
        tog_animal.rectTransform.anchoredPosition = isOn ? new Vector2(5, -125) : new Vector2(28, -125);
        if (isOn)
        {
            RequestRanking(animalRanking);
        }
    }

    private void RequestRanking(UIPanelRanking ranking)
    {
        if (action_ranking == null)
        {
            action_ranking = new ActionRanking();
            action_ranking.onNotLogin = PublicUIManager.instance.OnNotLogin;
            action_ranking.onForceUpgrade = PublicUIManager.instance.OnForceUpgrade;
            action_ranking.onError = PublicUIManager.instance.OnActionError;  
        }

        // Reassigned on every call, so the reply goes to the panel that requested last.
        action_ranking.onReceive = ranking.OnReceiveRanking;
        action_ranking.SetParameter((int)ranking.rankingType);
        action_ranking.Run();
        PublicUIManager.instance.ShowLoading();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (action_ranking != null) action_ranking.RemoveAllAction();
    }
}
