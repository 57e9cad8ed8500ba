using UnityEngine;

namespace Interface
{
    public class UIPanel : MonoBehaviour
    {
        void Start()
        {
            // Panels start hidden until Show is called.
            gameObject.SetActive(false);
        }

        public virtual void Show()
        {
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
