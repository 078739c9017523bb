// Stand-in for Unity's UI (UnityEngine.UI): buttons, images and texts, drawn nowhere.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite overrideSprite;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public readonly List<Action> onClick = new List<Action>();

        public Image image => GetComponent<Image>();

        /// <summary>Calls the listeners when the button is interactable and its object active.</summary>
        public bool Click()
        {
            if (!interactable || !gameObject.activeInHierarchy)
                return false;
            foreach (Action listener in onClick)
                listener();
            return true;
        }
    }
}
