/*
 * Plays the Spike@Shake animation when an object tagged Ball enters its trigger, and has a private
 * method that plays the Spike sound effect.
 */
using UnityEngine;

public class Spike : ItemBase
{
    private Animator animator;
    protected override void Awake()
    {
        base.Awake();

        animator = this.gameObject.GetComponent<Animator>();
    }

    protected override void Start()
    {
        base.Start();     
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Ball")
        {
            animator.Play("Spike@Shake");
        }
    }

    private void PlaySpikeSound()
    {
        SampleSound2D.PlayEffect("Spike");
    }
}
