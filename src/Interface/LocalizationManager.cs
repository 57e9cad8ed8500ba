/*
 * Loads key-to-word pairs from the Localization text resource once, in Awake, and serves them by
 * key. Instance finds the scene's manager or, when there is none, adds one on a new GameObject,
 * whose Awake then fills the words.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Interface
{
    /// <summary>
    /// The interface's words by key, read from the Localization resource: a "key=word" a line.
    /// </summary>
    public class LocalizationManager : MonoBehaviour
    {
        // Static singleton instance
        private static LocalizationManager instance = null;

        // Static singleton property
        public static LocalizationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(LocalizationManager)) as LocalizationManager;
                }

                if (instance == null)
                {
                    GameObject container = new GameObject("LocalizationManager");
                    instance = container.AddComponent(typeof(LocalizationManager)) as LocalizationManager;
                }

                return instance;
            }
        }

        Dictionary<string, string> words = new Dictionary<string, string>();

        void Awake()
        {
            TextAsset data = Resources.Load<TextAsset>("Localization");
            foreach (string line in data.text.Split('\n'))
            {
                // Trim drops a trailing "\r", so "play=Play\r" gives key "play" and word "Play".
                // Spaces around "=" are kept, so "a = b" gives key "a ".
                string[] pair = line.Trim().Split('=');
                // A line with no "=" or more than one is skipped. A later line with the same key
                // overwrites the earlier one.
                if (pair.Length == 2)
                    words[pair[0]] = pair[1];
            }
        }

        public string GetWord(string key)
        {
            // An unknown key throws KeyNotFoundException.
            return words[key];
        }
    }
}
