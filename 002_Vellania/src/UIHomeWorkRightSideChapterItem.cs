/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class UIHomeWorkRightSideChapterItem : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
