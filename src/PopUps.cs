/*
 * Pop-ups open by scaling from 0 to 1 and close by scaling from 1 to 0 in a coroutine, then
 * deactivate. Each enabling reports the pop-up to the PopUpManager singleton and the end of a
 * close removes it, so CloseAllPopUps reaches those that are open or opening.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PopUps
{
    /// <summary>
    /// Opens by growing from nothing and closes by shrinking, ending inactive. InSetUp is true while
    /// it changes.
    /// </summary>
    public class PopUp : MonoBehaviour {
        bool inSetUp = false;
        public bool InSetUp { get { return inSetUp; } }
        float transitionTime = 0.2f;

        void OnEnable()
        {
            Singleton<PopUpManager>.Instance.Opened(this);
        }

        public void SetActive(bool active)
        {
            // Closing one that is already inactive does nothing; otherwise the object is activated
            // first, since a coroutine cannot start on an inactive object.
            if (!active && !gameObject.activeSelf)
                return;
            gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(Transition(active));
        }

        IEnumerator Transition(bool opening)
        {
            inSetUp = true;
            // A close always starts from full size, whatever the current scale.
            float t = opening ? 0 : 1;
            while (true)
            {
                transform.localScale = Vector3.one * t;
                // Clamp01 lands exactly on 1 or 0, so this equality ends the loop; at 30 frames a
                // second that takes about six frames.
                if (t == (opening ? 1 : 0))
                    break;
                yield return null;
                t = Mathf.Clamp01(t + (opening ? 1 : -1) * Time.deltaTime / transitionTime);
            }
            inSetUp = false;
            if (!opening)
            {
                Singleton<PopUpManager>.Instance.Closed(this);
                gameObject.SetActive(false);
            }
        }
    }

    public class NotEnoughCoinsPopUp : PopUp {
    }

    public class PopUpManager : MonoBehaviour {
        public bool HasBeenToGameScene { get; set; }
        List<PopUp> openPopUps = new List<PopUp>();

        public void Opened(PopUp popUp)
        {
            if (!openPopUps.Contains(popUp))
                openPopUps.Add(popUp);
        }

        public void Closed(PopUp popUp)
        {
            openPopUps.Remove(popUp);
        }

        public void CloseAllPopUps()
        {
            foreach (var popUp in openPopUps.ToList())
                popUp.SetActive(false);
        }
    }
}
