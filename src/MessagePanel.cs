/*
 * A popup that shows one of six sub-panels at a time: a text message, a slice tutorial, two mode
 * tutorials, a congratulation and a connection notice. Each show method activates its sub-panel
 * and deactivates the other five, so callers pick the content and then call Active. Active
 * registers the popup as the back-button handler and Deactive releases it, while closing goes
 * through the Animator's Close trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePanel : MonoBehaviour, OnBack,ICleanable
{
    [SerializeField]
    private Text header,body,footer;
    [SerializeField]
    private GameObject messagePanel,tutPanel,congratPanel,mode2TutPanel,mode1TutPanel,connectionPanel;
    [SerializeField]
    private Text header2,body2,footer2,sliceText,massText;
    [SerializeField]
    private Image blockImage,blockImage2;

    public void Clean()
    {

    }

    



	void Start () {
	
	}

    public void Deactive()
    {

        // The back-button registration is released before the panel is hidden.
        BackButton.Instance.Done();
        gameObject.active = false;


    }
    public void Active()
    {
        BackButton.Instance.SetUp(this);
        gameObject.active = true;
    }

    /// <summary>
    /// Produces #RRGGBBAA for use in rich-text colour tags.
    /// </summary>
    static string HexConverter(Color c)
    {
        return "#" + ColorUtility.ToHtmlStringRGBA(c);
    }

    public void Connection()
    {
        messagePanel.active = false;
        tutPanel.active = false;
        mode2TutPanel.active = false;
       congratPanel.active = false;
        mode1TutPanel.active = false;
        connectionPanel.active = true;
    }

    public void Mode1Tut()
    {
        messagePanel.active = false;
        tutPanel.active = false;
        mode2TutPanel.active = false;
        congratPanel.active = false;
        mode1TutPanel.active = true;
        connectionPanel.active = false;
    }

    /// <summary>
    /// The highlight colour comes from the theme material of the chapter holding the selected
    /// normal level; level 11 with 10 levels per chapter gives index (11-1)/10 = 1.
    /// </summary>
    public void Mode2Tut(int max,Color color)
    {
        sliceText.text = "<size=10>new mode</size>\ndrop <color=" + HexConverter(Controller.Instance.themeMaterials[(PrefInfo.GetSelectedLevel(GameMode.normal)-1)/Controller.GetTotalLevelPerChapter(GameMode.normal)].color) + ">" + max + "%</color> of";
        blockImage2.color = color;
        blockImage.color = color;
        massText.text = "0/" + max;
        messagePanel.active = false;
        tutPanel.active = false;
        mode2TutPanel.active = true;
        congratPanel.active = false;
        mode1TutPanel.active = false;
        connectionPanel.active = false;
    }

    /// <summary>
    /// Writes current/max into the same sliceText that Mode2Tut fills.
    /// </summary>
    public void MaxSliceTUt(int current , int max)
    {
        sliceText.text = "" + current + "/" + max;
        messagePanel.active = false;
        tutPanel.active = true;
        mode2TutPanel.active = false;
        mode1TutPanel.active = false;
        congratPanel.active = false;
        connectionPanel.active = false;
    }

    public void Congrat()
    {
        messagePanel.active = false;
        tutPanel.active = false;
        congratPanel.active = true;
        mode1TutPanel.active = false;
        mode2TutPanel.active = false;
        connectionPanel.active = false;
    }

    /// <summary>
    /// Both text sets receive the same strings, so either message layout shows the same content.
    /// </summary>
    public void SetUp(string header="",string body="",string footer="...")
    {
        this.header.text = this.header2.text  = header;
        this.body.text = this.body2.text  = body;
        this.footer.text = this.footer2.text = footer;
        messagePanel.active = true;
        congratPanel.active = false;
        tutPanel.active = false;
        connectionPanel.active = false;
        mode1TutPanel.active = false;
        mode2TutPanel.active = false;
    }

    public void Back()
    {
        
        GetComponent<Animator>().SetTrigger("Close");
    }

    /// <summary>
    /// Plays the click sound, starts the close animation and reports the back action to BackButton.
    /// </summary>
    public void Close()
    {
        SoundManager.Instance.PlaySFX(SFX.clickSFX);
        Back();
        BackButton.Instance.Back(false);
    }

    /// <summary>
    /// Starts the close animation only; unlike Close, it plays no sound and does not report to
    /// BackButton.
    /// </summary>
    public void OnBack()
    {
        Back();

    }

}
