/*
 * Builds and runs a memory-pairs board. initStones puts each prefab in the list twice, and
 * setupTable shuffles that list and lays out one instance per slot, three to a row, with odd rows
 * shifted right by half a column. selectStone passes each pick to matchingManager and ai_manager
 * and collects it in selectedStones; after a short delay it gives matched stones to the player or
 * flips mismatched ones back. Start runs initStones before setupTable, because setupStones
 * shuffles the list that initStones fills. _table_ready is true only once a layout has finished
 * its delay and camera shake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class Table : MonoBehaviour {
	public GameObject[] stones;
	public MatchingManager matchingManager;
	public AIManager ai_manager;
	
	private GameObject[] _stones_prefabs, _table_stones_instances;
	
	private bool _table_ready;
	
	private float h_space = 3.5f;
	private float v_space = 0.9f;
	private float ini_x = 4.5f;
	private float ini_y = 2.5f;
	public Array selectedStones = new Array();
	
	//////////// Methods
	
	public void Start(){
		initStones();
		StartCoroutine(setupTable());
	}
	
	public void initStones(){
		// The list is twice as long so each prefab appears exactly twice; with 3 prefabs, slots
		// 0-2 and 3-5 hold the same three.
		_stones_prefabs = new GameObject[stones.Length*2];
		
		for(int i=0; i<stones.Length; i++){
			_stones_prefabs[i] = stones[i];
			_stones_prefabs[i+stones.Length] = stones[i];	
		}
		
	}
	
	public void setupStones(){
		_table_stones_instances = new GameObject[stones.Length*2];
		// The shuffle works in place on the shared prefab list, so every setup or reset gives a
		// new layout.
		shuffle(_stones_prefabs);
	}
	
	public static void shuffle (object[] arr) {
	 	for (var i = arr.Length - 1; i > 0; i-=1) {
	 		// Random.Range with ints excludes the upper bound, so r is in [0, i] and an element
	 		// may stay in place; index 0 is never chosen as i.
	 		var r = Random.Range(0, i + 1);
	 		var tmp = arr[i];
	 		arr[i] = arr[r];
	 		arr[r] = tmp;
	 	}
	}
			
	public IEnumerator setupTable(){
		setupStones();
		
		int line = 0, column = 0;
		
		for(int i=0; i<_stones_prefabs.Length; i++){
			// Builds the same 180 degree turn about Y on each pass, so every stone is placed
			// flipped.
			var rotation = Quaternion.identity;
			Vector3 angles = rotation.eulerAngles;
			angles.y = 180;
			rotation.eulerAngles = angles;
			
			if (line%2==0)
				_table_stones_instances[i] = (GameObject)Instantiate(_stones_prefabs[i], new Vector3(column*h_space-ini_x, 0, -v_space*line+ini_y), rotation);
			else
				_table_stones_instances[i] = (GameObject)Instantiate(_stones_prefabs[i], new Vector3(column*h_space+h_space/2-ini_x, 0, -v_space*line+ini_y), rotation);

			Stone stone = ((Stone)_table_stones_instances[i].GetComponent(typeof(Stone)));
			// The index is the stone's slot in _table_stones_instances, the same slot selectStone
			// and getStone look up.
			stone.setIndex(i);
			
			column++;
			
			if (column>=3){
				column = 0;
				line++;
			}	
		}
		
		if(MainMenu.onState((int)GUIStates.Battle) || MainMenu.onState((int)GUIStates.Battle,false)) MusicManager.playUnique("SFX/FX/stones_falling");
		
		// The half-second wait before the shake and the ready flag gives the falling stones time
		// to land.
		yield return new WaitForSeconds(0.5f);
		
		WarCamera.shake();
		
		_table_ready= true;
	}
	
	public IEnumerator  resetTable(){
		_table_ready = false;
		
		for(int i=0; i<_table_stones_instances.Length;i++)
			((Stone)_table_stones_instances[i].GetComponent(typeof(Stone))).destroyMe();
		
		selectedStones = new Array();
		ai_manager.resetMemory();
		// Stones are told to destroy themselves, and the 4.5 second wait comes before a fresh
		// layout is built.
		yield return new WaitForSeconds(4.5f);
		
		StartCoroutine( setupTable());
		
	}
	
	/// <summary>
	/// Unlike resetTable, this destroys the objects at once and rebuilds without waiting or
	/// clearing _table_ready.
	/// </summary>
	public void reshufle(){
		selectedStones = new Array();
					
		for(int i=0; i<_table_stones_instances.Length;i++)
			Destroy(_table_stones_instances[i]);
		
		ai_manager.resetMemory();
		StartCoroutine(setupTable());
	}
	
	private void _assignStones(Player player){
		foreach(Stone stone in selectedStones){
			stone.setPlayer(player);
			StartCoroutine(stone.playAnimation());
		}
	}	
	
	private void _deselectStones(){
		foreach(Stone stone in selectedStones)
			stone.deselect();
	}
	
	public IEnumerator selectStone(int stoneIndex ){
		// Picks are ignored while the matching manager reports the player not ready, or when the
		// index is negative.
		if(!Boo.Lang.Runtime.RuntimeServices.ToBool(matchingManager.isPlayerReady())) yield break;
		if(stoneIndex < 0) yield break;
		MusicManager.play("SFX/FX/turning_stone_metal");
		Stone stone = (Stone)_table_stones_instances[stoneIndex].GetComponent(typeof(Stone));
		
		
		// Nothing else happens unless select returns true.
		if(stone.select()){
			ai_manager.addStone(stone);
				// The player is read before selected is called, and that same player is the one
				// assigned the stones on a match.
				Player player = matchingManager.getPlayer();
				MatchState match = matchingManager.selected(stone);
				Players c_player = MatchingManager.getCurrentPlayer();
				selectedStones.Push(stone);	
				
				// Either outcome waits 2 seconds for a human and 1 for the CPU; any other state
				// leaves the stone in selectedStones for the next pick.
				if(match == MatchState.Matched){
					if(c_player != Players.CPU)
						yield return new WaitForSeconds(2);
					else yield return new WaitForSeconds(1);
					_assignStones(player);
					selectedStones.Clear();
				}
				else if(match == MatchState.Mismatched) {
					if(c_player != Players.CPU)
						yield return new WaitForSeconds(2);
					else yield return new WaitForSeconds(1);
					
					_deselectStones();
					selectedStones.Clear();
				}
		
		}	
	}
	
	public void playAnimation(Players pid, bool play){
		
		foreach(GameObject stoneGO in _table_stones_instances){
			// Skips slots whose objects have been destroyed.
			if(stoneGO != null){
				Stone stone = (Stone)stoneGO.GetComponent(typeof(Stone));
				Player p = stone.getPlayer();
				if(p != null && p.getID() == pid)
				{
					if(play)
					{	
						Debug.Log("Tocando animaçãoes " + stone);
						stone.playActionAnimation();
					}
					else
						stone.stopActionAnimation();
				}
				
			}
		}	
	}
	
	public void modifyStones(Players pid, stone_type modifier){
		
		foreach(GameObject stoneGO in _table_stones_instances)
		{
			Stone stone = (Stone)stoneGO.GetComponent(typeof(Stone));
			Player p = stone.getPlayer();
								
			// Only taken stones, those no longer available, that belong to pid get the modifier.
			if(stone != null && !stone.isAvailable() && p != null && p.getID() == pid)
				StartCoroutine(stone.modifyWith(modifier));
		}	
	}
	
	
	public int getTableSize(){
		return _table_stones_instances.Length;
	}
	
	public Stone getStone(int index){
		// Returns null for a negative index or an emptied slot.
		if( index < 0 || _table_stones_instances[index] == null) return null;
		
		Stone stone = (Stone)_table_stones_instances[index].GetComponent(typeof(Stone));
		return stone;
	}	
	
	public bool isTableReady(){
		return _table_ready;	
	}
	
	public void setRank(int r) {
		ai_manager.setRank(r);
	}
}
