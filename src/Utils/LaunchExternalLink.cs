/*
 * Opens the URL set in the inspector when LaunchLink is called, ignoring null or empty values.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class LaunchExternalLink: MonoBehaviour
    {
        [SerializeField] private string url;

        public void LaunchLink()
        {
            if(!String.IsNullOrEmpty(url))
                Application.OpenURL(url);
        }
    }
}
