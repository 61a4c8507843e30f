/*
 * When a bullet enters, reports the new hit count, then destroys the bullet and this target.
 */
using UnityEngine;

public class TargetScript : MonoBehaviour
{

    void OnTriggerEnter2D(Collider2D target)
    {
        if(target.tag == "Bullet")
        {
            int targetCount = GameplayController.instance.GetTargetCount();
            int targetTotal = GameplayController.instance.targetTotal;
            // This target still counts as present, so with 5 in total and 5 left, 1 hit is
            // reported.
            GameplayController.instance.SetTargetCount(targetTotal-targetCount+1, targetTotal);

            Destroy(target.gameObject);
            Destroy(this.gameObject);
        }
    }
}
