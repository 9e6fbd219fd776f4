using UnityEngine;

public class Fading : MonoBehaviour
{
    [SerializeField] CanvasGroup blackOverlay; // Full-screen black image
    [SerializeField] float fadeSpeed = 0.8f;

    private float alpha = 1.0f; // Scene starts black and fades in
    private int fadeDirection = -1; // -1 towards clear, 1 towards black

    void Update()
    {
        alpha = Mathf.Clamp(alpha + fadeDirection * fadeSpeed * Time.deltaTime, 0f, 1f);
        blackOverlay.alpha = alpha;
    }

    // Returns the seconds that the fade takes
    public float BeginFade(int direction)
    {
        fadeDirection = direction;
        return 1f / fadeSpeed;
    }
}
