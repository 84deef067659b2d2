/*
 * Shows one GameObject from a list of pages at a time, with next and previous buttons. Every move
 * redraws everything: all pages are hidden, the current one is shown, the "n/total" label is
 * updated and each button is enabled or disabled. It starts on the first page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utils
{
    public class PageManager : MonoBehaviour
    {
        private int currentPage;
        [SerializeField] private GameObject[] pages;
        [SerializeField] private Text pageNumText;
        [SerializeField] private Button nextButton;
        [SerializeField] private Button previousButton;

        private void Start()
        {
            Reset();
        }

        public void Next()
        {
            // At the last page the index stays put, but the view is still redrawn.
            if (currentPage + 1 < pages.Length)
            {
                currentPage++;
            }

            UpdatePageView();
        }

        public void Previous()
        {
            // Keeps the index at 0 or above.
            if (currentPage - 1 > -1)
            {
                currentPage--;
            }

            UpdatePageView();
        }

        private void Reset()
        {
            currentPage = 0;
            UpdatePageView();
        }

        private void UpdatePageView()
        {
            foreach (GameObject go in pages)
            {
                go.SetActive(false);
            }
            // Needs at least one page; an empty array would throw IndexOutOfRangeException here.
            pages[currentPage].SetActive(true);
            // The label counts from 1, so index 2 of five pages shows "3/5".
            pageNumText.text = (currentPage + 1).ToString() + "/" + pages.Length.ToString();

            // With a single page, both buttons are disabled.
            nextButton.interactable = currentPage != pages.Length - 1;
            previousButton.interactable = currentPage != 0;
        }
    }
}
