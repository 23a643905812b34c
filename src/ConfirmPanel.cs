/*
 * Prompt that announces an unlocked hard-mode chapter. SetUp writes the chapter text, and Active
 * and Deactive register and release the panel with BackButton; TryNow and Later both close it
 * through the Close animation trigger.
 */
using UnityEngine.UI;
using UnityEngine;

public class ConfirmPanel : MonoBehaviour, OnBack, ICleanable {
	
	[SerializeField]
	Text text;
	bool press;
	bool canPress = true;

	public void Clean() {
		canPress = true;
		press = false;
	}

	/// <summary>
	/// Closes this panel first, then the game screen if it is showing, and only after that switches
	/// the menu to hard mode and returns it to the top.
	/// </summary>
	public void TryNow() {
		Close();
		if(GameController.Instance.gameObject.active) {
			GameController.Instance.Close();
		}
		MenuController.Instance.HardestMode();
		MenuController.Instance.BackToTop();
	}

	public void Later() {
		Close();
	}

	void Start(){}

	public bool IsActive()
	{
		return gameObject.active;
	}

	public void Deactive()
	{
		BackButton.Instance.Done();
		gameObject.active = false;
	}

	public void Active()
	{
		BackButton.Instance.SetUp(this);
		gameObject.active = true;
	}

	public void SetUp(int phase) {
		text.text = "<color=#F94141>困难模式\n<size=16>章节 " + (phase+1) + "</size></color>\n" + "<size=13>解锁了</size>";
	}


	public void Back()
	{
		GetComponent<Animator>().SetTrigger("Close");
	}

	public void Close()
	{
		SoundManager.Instance.PlaySFX(SFX.clickSFX, 1);
		Back();
		BackButton.Instance.Back(false);
	}

	public void OnBack()
	{
		Back();
	}
}
