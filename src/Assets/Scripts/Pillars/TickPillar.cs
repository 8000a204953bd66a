/*
 * Pillar that toggles up or down after a set number of player moves made while it is not occupied,
 * and shows the remaining count on a child text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TickPillar : Pillar
{
    [Header("Tick Info")]
    public int MaxTick = 3;
    private Text uiText;
    [SerializeField]private int currentTick = 3;

    // Start is called before the first frame update
    void Start()
    {
        // Requires a child TickUI with a TickText child that holds a UI Text.
        uiText = transform.Find("TickUI").transform.Find("TickText").GetComponent<Text>();
        GameManager.Instance.OnPlayerMove.AddListener(OnPlayerMove);
    }
    private void OnDestroy()
    {
        GameManager.Instance.OnPlayerMove.RemoveListener(OnPlayerMove);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.CurrentState == GameState.Active)
        {
            PositionPillar();
        }
    }

    private void OnGUI()
    {
        uiText.text = currentTick.ToString();
    }

    private void OnPlayerMove()
    {
        // E.g. with MaxTick 3, three moves with the player elsewhere take the count from 3 to 0,
        // which flips the pillar and resets the count to 3. Moves while it is occupied leave the
        // count unchanged.
        if(!PlayerOccupied)currentTick -= 1;
        
        if(currentTick <= 0)
        {
            currentTick = MaxTick;
            IsUp = !IsUp;
        }

    }



}
