/*
 * Updates the focused pet's heart slider each frame from the area's stack value. While the pet is
 * in FIELD status it also shows the remaining careTick as a countdown. The format changes with
 * size: hours and minutes, then minutes and seconds, then seconds alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetModeStack : MonoBehaviour 
{
    public Slider heartSlider;
    public Text stackText;

    void Update()
    {
        if (UIController.instance.focusArea != null && UIController.instance.focusArea.cheeze != null)
        {
            var area = UIController.instance.focusArea;
            heartSlider.value = area.StackValue();

            if (area.cheeze.status == Cheeze.STATUS_TYPE.FIELD)
            {
                // careTick is in seconds. For example, 3725 gives 1 hour and 2 minutes, and the
                // seconds are dropped.
                int hour = (int)area.cheeze.careTick / 3600;
                int minute = ((int)area.cheeze.careTick % 3600) / 60;
                if (hour > 0)
                {
                    stackText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("lefttime_hm"), hour, minute);
                }
                else if (minute > 0)
                {
                    // Under an hour the seconds are shown too. For example, 125 gives 2 minutes 5
                    // seconds, and 45 falls through to the seconds-only text.
                    int second = (int)area.cheeze.careTick % 60;
                    stackText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("lefttime_ms"), minute, second);
                }
                else
                {
                    stackText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("lefttime_s"), (int)area.cheeze.careTick);
                }
            }
            else
            {
                // In any status other than FIELD the countdown text is cleared.
                stackText.text = string.Empty;
            }
        }
    }
}
