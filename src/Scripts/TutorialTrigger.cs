using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    [SerializeField] Tutorial tutorial;
    [SerializeField] int step;

    // Destroy triggers when activated, triggers spawn tutorial based on what trigger was activated
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            if (step == 1)
            {
                tutorial.Step1();
            }
            else if (step == 2)
            {
                tutorial.Step2();
            }
            else if (step == 3)
            {
                tutorial.Step3();
            }
            else if (step == 4)
            {
                tutorial.Step4();
            }
            else if (step == 5)
            {
                tutorial.Step5();
            }
            else if (step == 6)
            {
                tutorial.Step6();
            }
            else if (step == 7)
            {
                tutorial.Step7();
            }
            else if (step == 8)
            {
                tutorial.Step8();
            }
        }
        // Small delay is needed, since buttons require triggers to be activated first before they can be hidden
        Destroy(gameObject, 1f);
    }
}
