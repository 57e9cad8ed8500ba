/*
 * Floating text that rises above a world point in screen space, fades out and is destroyed after
 * popupTime. point and popupString must be set before Start, as Fuel does right after Instantiate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    public class PopupText : MonoBehaviour
    {
        internal Vector3 point;
        internal string popupString;

        public float popupTime = 0.6f;
        public float distance = 1f;
        public float speedUp = 1;

        RectTransform r_tform;

        float transparency;
        float time;
        float xPos, yPos;
        Text text;

        Vector3 startScreenPoint, endScreenPoint;

        Camera cam;
        Canvas canvas;

        void Start()
        {
            text = GetComponent<Text>();

            canvas = FindObjectOfType<Canvas>();
            cam = Camera.main;
            // Positions below are screen pixels from WorldToScreenPoint, set on the first Canvas
            // found.
            transform.SetParent(canvas.transform);
            GetComponent<Text>().text = popupString;

            r_tform = (RectTransform)transform;

            startScreenPoint = cam.WorldToScreenPoint(point);
            //Startpositionen des Textes definieren
            r_tform.position = startScreenPoint;
			Destroy(gameObject, popupTime);
        }

        void Update()
        {
            time += Time.deltaTime;

            // Recomputed each frame so the text follows its point while the camera moves.
            startScreenPoint = cam.WorldToScreenPoint(point);
            endScreenPoint = startScreenPoint + new Vector3(0f, distance, 0f);

            xPos = startScreenPoint.x;
            //Text steigt von der Position von der der Text spawnt in die Distanz (distance) nach oben
            yPos = Mathf.Lerp(r_tform.position.y, endScreenPoint.y, Time.deltaTime * speedUp);

            // While off screen the text stays where it last was.
            if (xPos <= Screen.width && yPos <= Screen.height && xPos >= 0 && yPos >= 0)
            {
                r_tform.position = new Vector3(xPos, yPos, 0);
            }

            // Alpha falls from 1.05 to about 0.05 at popupTime, when the object is destroyed.
            transparency = 1.05f - time / popupTime;
            //Der Text wird durchsichtiger
            text.color = new Color(text.color.r, text.color.g, text.color.b, transparency);
        }
    }
}
