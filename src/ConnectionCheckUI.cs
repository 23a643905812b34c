/*
 * Waiting overlay that steps a dotted text every half second while it is shown. Close plays the
 * closing animation and sound only when the overlay is active, and Deactive clears the flag that
 * keeps the loop running.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class ConnectionCheckUI : MonoBehaviour {
	
	[SerializeField]
	Text text;

	bool isAnimating;

	public void Deactive() {
		isAnimating = false;
		gameObject.active = false;
	}

	IEnumerator Animate() {
		isAnimating = true;
		// One pass shows seven texts over 3.5 seconds, and the loop checks activeSelf and
		// isAnimating only between passes, so clearing the flag stops the text at the end of the
		// current pass.
		while(gameObject.activeSelf && isAnimating) {
			text.text = "请稍等";
			yield return new WaitForSeconds(0.5f);
			text.text = "请稍等.";
			yield return new WaitForSeconds(0.5f);
			text.text = "请稍等..";
			yield return new WaitForSeconds(0.5f);
			text.text = "请稍等...";
			yield return new WaitForSeconds(0.5f);
			text.text = "请稍等..";
			yield return new WaitForSeconds(0.5f);
			text.text = "请稍等.";
			yield return new WaitForSeconds(0.5f);
			text.text = "请稍等";
			yield return new WaitForSeconds(0.5f);
		}
		isAnimating = false;
	}

	public void Active() {
		SoundManager.Instance.PlaySFX(SFX.popUpOpen, 1);
		gameObject.active = true;
		StartCoroutine(Animate());
	}

	public void Back()
	{
		GetComponent<Animator>().SetTrigger("Close");
		SoundManager.Instance.PlaySFX(SFX.popUpClose, 1);
	}

	public bool IsActive()
	{
		return gameObject.active;
	}

	public void OnBack()
	{
		Back();
	}

	public void Close()
	{
		if(IsActive()) {
			Back();
		}
	}
}
