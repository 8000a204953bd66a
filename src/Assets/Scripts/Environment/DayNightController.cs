/*
 * Cycles a light's colour through morning, day, evening and night while the game is Active. The
 * Light's own colour holds the running state. Each frame it reads the colour back as HSV, moves
 * brightness or saturation one step for the current phase, and writes it back. Morning raises
 * value to 1 and Day raises saturation to 1. Evening lowers value to 0 and Night lowers saturation
 * to 0. Each phase hands over to the next when its channel reaches its limit.
 */
using UnityEngine;

public class DayNightController : MonoBehaviour
{

    [Header("ToD Data")]
    public float DaySpeed;
    public float EveningSpeed;
    public float NightSpeed;
    public float MorningSpeed;
    private ToD _currentToD = GameManager.Instance.CurrentToD;
    
    private void Update()
    {
        if (GameManager.Instance.CurrentState == GameState.Active)
        {
            LightColor();
        }
    }


    private void LightColor()
    {
   
        var hue = 0.1f;
        var saturation = 0f;
        var value = 0f;
        var currentColor = GetComponent<Light>().color;
        Color.RGBToHSV(currentColor, out hue, out saturation, out value);
        Debug.Log(hue + " " + saturation + " " + value);
        switch (_currentToD)
        {
            case ToD.Morning:
                value += Time.deltaTime / MorningSpeed;
                if (value >= 1)
                {
                    _currentToD = ToD.Day;
                    value = 1;
                }
                break;
            case ToD.Day:
                saturation += Time.deltaTime / DaySpeed;
                if (saturation >= 1)
                {
                    _currentToD = ToD.Evening;
                    saturation = 1;
                }
                break;
            case ToD.Evening:
                value -= Time.deltaTime / EveningSpeed;
                if (value <= 0)
                {
                    _currentToD = ToD.Night;
                    // Value stops at 0.01 rather than 0 because pure black read back through
                    // RGBToHSV loses its saturation, which Night still needs to count down.
                    value = 0.01f;
                }
                break;
            case ToD.Night:
                saturation -= Time.deltaTime / NightSpeed;
                if (saturation <= 0)
                {
                    _currentToD = ToD.Morning;
                    saturation = 0;
                }
                break;
        }
        // Hue is set again each frame because a colour with zero saturation carries no hue, so the
        // hue read back from RGBToHSV cannot be relied on.
        hue = 0.1f;
        currentColor = Color.HSVToRGB(hue, saturation, value);
        GetComponent<Light>().color = currentColor;
    }
}
