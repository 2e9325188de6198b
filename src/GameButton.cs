/*
 * On click, fires the pressed trigger if an Animator exists, then plays the shared button sound.
 */
using UnityEngine;

public class GameButton : MonoBehaviour {

    private Animator anim;
    
	void Awake () {
        anim = GetComponent<Animator>();
    }

    public void Click()
    {
        if (anim)
        {
            anim.SetTrigger("pressed");
        }
        AudioManager.Instance.Button();
    }
}
