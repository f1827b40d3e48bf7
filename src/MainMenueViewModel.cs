/*
 * Starts the assigned DOTween animation when level selection is requested.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenueViewModel : MonoBehaviour
{
    public DOTweenAnimation LoadLevelTween;

    public void LoadLevelSelect()
    {
        LoadLevelTween.DOPlay();
    }
}
