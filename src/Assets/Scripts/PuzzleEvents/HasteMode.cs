/*
 * Puzzle event that changes the time scale for a limited real-time Duration, then destroys itself
 * and restores normal speed.
 */
using UnityEngine;

public class HasteMode : PuzzleEvent
{

    public float HasteValue = 1.05f;
    public float Duration = 10f;

    private void OnDestroy()
    {
        Time.timeScale = 1f;
    }

    private void Update()
    {

        if (GameManager.Instance.CurrentState == GameState.Active)
        {
            
            if(HasteValue > 1)
            {
                // Speed-ups grow with the stage, e.g. HasteValue 1.05 at StageNum 10 gives 1.07.
                // Values of 1 or less are applied unchanged.
                Time.timeScale = HasteValue + (GameManager.Instance.StageNum * .002f);
            }
            else
            {
                Time.timeScale = HasteValue;
            }
        }
        else
        {
            // Outside Active play, time runs at normal speed.
            Time.timeScale = 1;
        }

        // Unscaled time keeps Duration in real seconds whatever the time scale is.
        Duration -= Time.unscaledDeltaTime;
        if (Duration <= 0f)
        {
            Destroy(gameObject);
        }
    }
    
    private void SpeedUp()
    {
        Time.timeScale = HasteValue;
    }

    public override void StartEvent()
    {
        SpeedUp();
    }
}
