using UnityEngine;

namespace Interface
{
    public class UIPanel : MonoBehaviour
    {
        private bool shown;

        void Start()
        {
            // Panels start hidden until Show is called; one shown before its Start stays shown.
            if (!shown) gameObject.SetActive(false);
        }

        public virtual void Show()
        {
            shown = true;
            gameObject.SetActive(true);
            // Drawn above its sibling panels.
            transform.SetAsLastSibling();
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
