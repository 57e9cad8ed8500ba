/*
 * Counts down from countFrom, zooming the text toward zoomFactor and resetting the scale at each
 * number. After 1 it shows textOnEnd, and one zoom later it activates the level and destroys
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Interface
{
    public class Counter : MonoBehaviour
    {
        public int countFrom = 3;
        public float zoomSpeed = 10;
        public float zoomFactor = 3;

        public string textOnEnd = "GO!";

        Vector3 startScale;
        Vector2 startSize;

        Text counterText;
        int curCount;

        RectTransform r_tform;

        void Start()
        {
            r_tform = (RectTransform)transform;
            startScale = r_tform.localScale;
            counterText = GetComponentInChildren<Text>();
            curCount = countFrom;
        }

        void FixedUpdate()
        {
            if (SceneManager.GetActiveScene().isLoaded)
            {
                r_tform.localScale = Vector3.Lerp(r_tform.localScale, Vector3.one * zoomFactor, Time.fixedDeltaTime * zoomSpeed);
                // Lerp never quite reaches its target, so this relies on Vector3 == treating
                // nearly equal vectors as equal. With zoomSpeed 10 and a 0.02 s step, each step
                // closes 20% of the gap.
                if (r_tform.localScale == Vector3.one * zoomFactor)
                {
                    curCount--;
                    r_tform.localScale = startScale;
                }
                
                if(curCount > 0)
                {
                    counterText.text = "" + curCount;
                }
                else if(curCount == 0)
                {
                    counterText.text = textOnEnd;
                }
                else if(curCount < 0)
                {
                    // This is reached one full zoom after textOnEnd appears, so the end text stays
                    // on screen for that zoom.
                    Game.LevelManager.Instance.active = true;
                    Destroy(gameObject);
                }
            }
        }
    }
}
