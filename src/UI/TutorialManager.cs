/*
 * Pages through tutorial panels inside a ScreenTween. BeginTutorial shows the first page,
 * PreviousTutorial and NextTutorial move currentId, and UpdateTutorial shows only the current
 * page. Stepping past the last page hides all pages, sets tutorialEnded and tweens the screen out.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class TutorialManager : MonoBehaviour
    {
        public static TutorialManager instance;

        [SerializeField] GameObject[] tutorialList;
        public int currentId = 0;

        [SerializeField] ScreenTween screenTween;
        public static bool tutorialEnded;

        public Button prevButton;
        public Button nextButton;
        public void Start()
        {
            instance = this;
        }
        public void BeginTutorial()
        {
            currentId = 0;
            prevButton.gameObject.SetActive(false);
            // Activating the object lets ScreenTween's OnEnable slide it in.
            screenTween.gameObject.SetActive(true);
            UpdateTutorial();
        }
        void UpdateTutorial()
        {
            prevButton.gameObject.SetActive(currentId > 0);
            for (int i = 0; i < tutorialList.Count(); i++)
            {
                tutorialList[i].SetActive(i == currentId);
            }
            // Example: with 3 pages, NextTutorial from id 2 gives 3; no page matches, and the
            // tutorial ends.
            if (currentId >= tutorialList.Count())
            {
                tutorialEnded = true;
                screenTween.BackTween();
            }
        }
        public void PreviousTutorial()
        {
            if (currentId - 1 < 0) { return; }
            currentId--;
            UpdateTutorial();
        }
        public void NextTutorial()
        {
            currentId++;
            UpdateTutorial();
        }
    }
}
