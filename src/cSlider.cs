/*
 * Binds a Unity UI Slider to a game setting chosen by m_Slider. On enable, the graphics-quality
 * slider moves to the current quality level, and every value change goes through
 * SliderValueChanged with the slider's value.
 */
using UnityEngine;
using UnityEngine.UI;

public class cSlider : MonoBehaviour
{
    public enum eSlider
    {
        NOT_SET = 0,
        GRAPHICS_QUALITY,

        COUNT
    }
    public eSlider m_Slider;

    public bool m_bAccessSliderGlobally;

    [HideInInspector]
    public Slider m_SliderComponent;

    private void Awake()
    {
        m_SliderComponent = GetComponent<Slider>();
        // The listener reads the component's value when it fires rather than taking the event
        // argument.
        m_SliderComponent.onValueChanged.AddListener(delegate { SliderValueChanged(m_SliderComponent.value); });
    }

    private void OnEnable()
    {
        switch (m_Slider)
        {
            case eSlider.GRAPHICS_QUALITY:
            {
                // Setting the value here can raise onValueChanged, so the listener may run each
                // time the slider is enabled.
                m_SliderComponent.value = (int)Main.QualityManager.GetQualityLevel();
                break;
            }
        }
    }

    private void SliderValueChanged(float value)
    {
        switch (m_Slider)
        {
            case eSlider.NOT_SET:
            {
                break;
            }
            case eSlider.GRAPHICS_QUALITY:
            {
                break;
            }
            default:
            {
                break;
            }
        }
    }

    public void SetInteractable(bool bInteractable)
    {
        if (m_SliderComponent == null)
        {
            // Fetches the component when this is called before Awake has cached it.
            m_SliderComponent = GetComponent<Slider>();
        }
        m_SliderComponent.interactable = bInteractable;
    }
}
