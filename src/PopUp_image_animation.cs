/*
 * Collapses the object to zero scale whenever it is enabled or disabled. After initDelay seconds
 * it fires the Animator trigger "Enter". With animateOnEnable it does so on every enable,
 * otherwise only once from Start. Without an Animator the script removes itself in Awake.
 */
using UnityEngine;
public class PopUp_image_animation : MonoBehaviour
{
    public float initDelay = 0.5f;
    public bool animateOnEnable = true;
    private Animator animator;

    private void Awake()
    {
        if (this.GetComponent<Animator>())
        {
            this.animator = this.GetComponent<Animator>();
        }
        else
        {
            // Removes only this script; the GameObject stays.
            Destroy(this.GetComponent<PopUp_image_animation>());
        }
    }

    void Start()
    {
        if (!this.animateOnEnable)
        {
            Invoke("EnterInitState", initDelay);
        }
    }
    private void OnEnable()
    {
        transform.localScale = new Vector3(0, 0, 1);

        if (this.animateOnEnable)
        {
            Invoke("EnterInitState", initDelay);
        }
    }
    void OnDisable()
    {
        transform.localScale = new Vector3(0, 0, 1);
    }
    private void EnterInitState()
    {
        this.TriggerState("Enter");
    }

    private void TriggerState(string state)
    {
        this.animator.SetTrigger(state);
    }
}
