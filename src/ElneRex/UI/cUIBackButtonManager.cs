/*
 * Routes the device back key to UI listeners, which register and deregister themselves. On Escape,
 * the most recently registered listener is asked first. The first one that reports handling the
 * press ends the search and raises OnBackButtonPressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UICore;
using ElneRex.UI;

namespace ElneRex.UI
{
/// <summary>
/// Manages back button interactions in the UI.
/// </summary>
    public class cUIBackButtonManager : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty delegate, so it can be invoked with no subscribers.
        /// </summary>
        public static Action OnBackButtonPressed = () => {};

        // List of interactable UIContainers that can respond to back button events.
        private List<IUIBackButtonListener> m_ButtonContainers = new List<IUIBackButtonListener>();

        private void Awake()
        {
            // Singleton instance assignment.
            Main.BackButtonManager = this;
        }

        // Register a button listener to the manager.
        public void RegisterBackButton(IUIBackButtonListener buttonContainer)
        {
            // There is no duplicate check, so a listener registered twice is asked twice.
            m_ButtonContainers.Add(buttonContainer);
        }

        // Deregister a button listener from the manager.
        public void DeRegisterBackButton(IUIBackButtonListener buttonContainer)
        {
            // Removes only the first matching entry, so a listener registered twice stays in the
            // list once.
            m_ButtonContainers.Remove(buttonContainer);
        }

        private void Update()
        {
            // Handle back button input (for Android devices).
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DoBackButton();
            }
        }

        // Trigger back button logic for each registered listener in reverse order.
        public void DoBackButton()
        {
            int count = m_ButtonContainers.Count;

            // Iterate backwards to prioritize the most recently added listener.
            for(int i = count - 1; i >= 0; -- i)
            {
                // Null entries are skipped rather than removed.
                if(m_ButtonContainers[i] == null)
                {
                    continue;
                }

                // If a button handles the event, stop further processing.
                if(m_ButtonContainers[i].BackButtonPressed())
                {
                    // Raised only when a listener returns true; if none does, the key press has no
                    // effect here.
                    OnBackButtonPressed();
                    break;
                }
            }
        }
    }
}
