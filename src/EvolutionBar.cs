/*
 * Maps evolution points onto a UI slider; setting the maximum also fills the bar to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EvolutionBar : MonoBehaviour
{
    public Slider slider;
    public void SetMaxEvolution(int value)
    {
        slider.maxValue = value;
        slider.value = value;
    }

    public void SetEvolution(int value)
    {
        slider.value = value;
    }
}
