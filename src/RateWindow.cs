/*
 * Runs a two-step rating prompt: enabling sets the opening question and raises the Animator "show"
 * flag, the positive button first swaps in a store-rating request and then calls
 * Functions.RateApp, and closing lowers the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateWindow : MonoBehaviour
{
    public Text header;
    public Text negative_button;
    public Text positive_button;

    private Animator anim;
    private int windowState = 0;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        header.text = "Enjoying \nDivinerz Mahjong?";
        negative_button.text = "Not really?";
        positive_button.text = "Yes!";
        anim.SetBool("show", true);
    }

    public void PositiveButton()
    {
        windowState += 1;
        // The first press only changes the texts, the second rates and closes, and later presses
        // match neither branch.
        if (windowState == 1)
        {
            header.text = "How about a rating on the google store?";
            negative_button.text = "No, thanks";
            positive_button.text = "Sure!";
        }
        else if (windowState == 2)
        {
            Functions.RateApp();
            CloseWindow();
        }       
    }

    public void CloseWindow()
    {
        anim.SetBool("show", false);
    }
}
