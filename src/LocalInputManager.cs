/*
 * Turns per-frame input into table selections during a battle: when the ready player is CPU the AI
 * plays, otherwise a mouse click is raycast into the scene and the hit stone's index goes to the
 * table.
 */
using UnityEngine;

[System.Serializable]
public class LocalInputManager : MonoBehaviour
{

    public Table table;
    public AIManager ai_manager;
    public MatchingManager matchingManager;

    public virtual void Update()
    {
        // isPlayerReady returns an object, either the manager or false, so it is converted to
        // bool; selection is also refused while paused.
        bool canSelect = MainMenu.onState((int)GUIStates.Battle) && Boo.Lang.Runtime.RuntimeServices.ToBool(matchingManager.isPlayerReady()) && 
            MatchingManager.getCurrentPlayer() != Players.CPU &&
            !MainMenu.onState((int)GUIStates.Pause);
        if (MainMenu.onState((int)GUIStates.Battle) && Boo.Lang.Runtime.RuntimeServices.ToBool(matchingManager.isPlayerReady()) && 
            MatchingManager.getCurrentPlayer() == Players.CPU)
                ai_manager.play();
        if (canSelect &&
            Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(getPosition());
            RaycastHit hit = new RaycastHit();
            // Rays reach 1000 units, and hits on objects without a Stone are ignored.
            if (Physics.Raycast(ray, out hit, 1000))
            {
                Stone stone = (Stone)hit.collider.GetComponent(typeof(Stone));
                if (stone != null)
                {
                    StartCoroutine(table.selectStone(stone.getIndex()));
                }
            }
        }
    }

    public virtual Vector3 getPosition()
    {
        return Input.mousePosition;
    }
}
