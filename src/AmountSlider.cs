/*
 * Shows the slider's value as text and passes it, truncated to int, to DemoManager.UpdateBalls.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmountSlider : MonoBehaviour
{
    [SerializeField] private Text amountText;

    public void UpdateAmountValue(Slider slider)
    {
        this.amountText.text = slider.value.ToString();
        DemoManager.instance.UpdateBalls((int)slider.value);
    }
}
