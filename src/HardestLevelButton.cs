/*
 * Level button for hardest mode that shows a passed/total count built from Controller's per-level
 * strings, falling back to a fixed pair when the lookup fails. Active and Refresh follow the same
 * steps: update the count, clamp the current level to the mode's level total, and either pop and
 * register this button as the mode's selected one or reset its scale.
 */
using UnityEngine;
using UnityEngine.UI;
public class HardestLevelButton : LevelButton {

    [SerializeField] private Text playerPassedTotalText;
    public override void Active(int currentLevel = 1)
    {
        gameObject.SetActive(true);
        try
        {
            UpdatePlayerPassed(Controller.Instance.hardestPlayerPassedTotal[level-1]);
        }
        catch
        {
            UpdatePlayerPassed("2433/5394");
        }
        if (currentLevel > Controller.GetTotalLevel(mode)) currentLevel = Controller.GetTotalLevel(mode);
        isSelected = currentLevel == level;
            if (isSelected)
            {
                if (gameObject.active) StartCoroutine(PopUp());
                MenuController.Instance.currentSelectedLevelButtons[(int)mode] = _transform;
            }
            else _transform.localScale = defaultScale;
    }
    public override void UpdatePlayerPassed(string total)
    {
        try
        {
            string[] temp = total.Split('/');
            int firstVal = int.Parse(temp[0]);
            if (PrefInfo.IsThisLevelUnlocked(level, mode)) firstVal++;
            // Shows first/(4 × second + first), where first is raised by 1 when this level is
            // unlocked: 10/20 shows 11/91 when unlocked and 10/90 when locked. Parse failures are
            // logged and leave the text unchanged.
            int secondVal = 4 * int.Parse(temp[1]) + firstVal;
            playerPassedTotalText.text = firstVal + "/" + secondVal;
        }
        catch(System.Exception e)
        {
            Debug.Log("ERRRO 3058304 " + e.ToString());
        }
    }
    public override void Refresh(int currentLevel)
    {
        try
        {
            UpdatePlayerPassed(Controller.Instance.hardestPlayerPassedTotal[level - 1]);
        }
        catch
        {
            Debug.Log("kim网络访问出错");
            UpdatePlayerPassed("2433/5394");
        }
        if (currentLevel > Controller.GetTotalLevel(mode)) currentLevel = Controller.GetTotalLevel(mode);
        isSelected = currentLevel == level;
        if (isSelected)
        {
            if (gameObject.active) StartCoroutine(PopUp());
            MenuController.Instance.currentSelectedLevelButtons[(int)mode] = _transform;
        }
        else _transform.localScale = defaultScale;
    }
    public override void Select()
    {

        // The button can be selected when it is unlocked, when it is already the saved selection,
        // or when the previous level is unlocked. Selecting clears isSelected before the listener
        // is notified.
        if (isUnlocked || PrefInfo.GetSelectedLevel(mode) == level || PrefInfo.IsThisLevelUnlocked(level - 1, mode))
        {
            isSelected = false;
            listenner.OnSelected(this);
        }
    }
}
