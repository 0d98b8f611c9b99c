/*
 * MonoBehaviour that builds and tears down a level's scene graphics: background and foreground
 * layers, two characters, the board frame and a Match3GameFieldGUI component. Init must run first.
 * It sets the static Instance, which other classes use to reach the view, and takes settings from
 * Match3GameManager.Instance, so the manager must already exist. ReInit rebuilds only the board
 * and reuses the second character's object. The character-state methods fill each character's once
 * state, looped state and delay, then queue a Match3GUIChangeCharacterState to play them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match3View : MonoBehaviour {

	public static Match3View Instance;
	public LevelFactory levelFactory;
	private Match3GameManager gameManager;
	private CardComponent card;
	
	public Match3Settings settings;
	public Match3GameFieldGUI gameField;
	
	public GameObject background;
	public GameObject foreground;
	/// <summary>
	/// Index 0 is built from settings.characters[0] and index 1 from characterIndex. ReUseCharacter
	/// and SetCharactersSuccessStates rely on this order.
	/// </summary>
	public List<Match3GUICharacter> characters = new List<Match3GUICharacter>();
	public GameObject blankGameField;
	
	
	public void Init (LevelFactory levelFactory, ScenariosObject scenario) {
		Instance = this;
		this.levelFactory = levelFactory;
		gameManager = Match3GameManager.Instance;
		//settings passed from manager
		settings = gameManager.settings;
		
		card = levelFactory.gameObject.GetComponent<CardComponent>();
		
		//----- these methods initialize gui objects -------
		
		CreateBackground();
		
		CreateWeldano();
		
		CreateCharacter();
		
		CreateGameField();
		
		SetCharactersStatStates();
		
		// Created last, after the board exists.
		gameManager.guiCounter = new Match3GUICounter(gameManager);
	}
	
	public void ReInit() 
	{
		// The old board is torn down before the new one is built.
		this.gameField.OnDestroy();
		
		//deactivate current character
		this.ReUseCharacter();
		
		// -----------
		CreateGameField();
		
		//start playing states
		SetCharactersStatStates();
	}

	public CustomEntityComponent GenerateObject(string name, int index = 0) {
		// index picks which object of that name the factory returns; CreateBackground uses 0 for
		// the background and 1 for the foreground.
		CustomEntityComponent entity = levelFactory.GetObject (name, index);
		return entity;
	}
	
	//---------------------------------------
	//	These methodes responsible for creating graphical objects

	private void CreateBackground() {
		//standart background
		CustomEntityComponent entity = levelFactory.GetObject(settings.background, 0);
		entity.SetState("default", WrapMode.Loop, false);
		entity.transform.position = new Vector3(0f, 0f, 0f);
		background = entity.gameObject;
		
		//make separate background if you need to display some sprites in front
		CustomEntityComponent entity2 = levelFactory.GetObject(settings.background, 1);
		entity2.SetState("default", WrapMode.Loop, false);
		// Same background object name as above, index 1, placed at z -100.
		entity2.transform.position = new Vector3(0f, 0f, -100f); 
		foreground = entity2.gameObject;
	}

	public GameObject CreateCounterText ()
	{
		GameObject obj = Instantiate(Resources.Load("StandAloneGames/Prefabs/ToyStore_UI", typeof(GameObject))) as GameObject;
		// Parented to the card component found on the level factory's object.
		obj.transform.SetParent (card.transform);
		return obj;
	}
	
	private void CreateWeldano() {
		Match3Settings.Character character = settings.characters[0];
		CustomEntityComponent entity = this.GenerateObject(character.name);
		Match3GUICharacter guiChar = new Match3GUICharacter(entity, character, true);
		guiChar.SetPosition(character.position);
		characters.Add(guiChar);
	}
	
	private void CreateCharacter() {
		Match3Settings.Character character = settings.characters[settings.characterIndex];
		CustomEntityComponent entity = this.GenerateObject(character.name);
		Match3GUICharacter guiChar = new Match3GUICharacter(entity, character, false);
		guiChar.SetPosition(character.position);
		characters.Add(guiChar);
	}
	
	private void ReUseCharacter() {
		// When a second character exists, its object is kept and given the new character's states,
		// name and position instead of a new one being created.
		if(characters.Count > 1) {
			
			Match3GUICharacter curChar = characters[1];
			Match3Settings.Character character = settings.characters[settings.characterIndex];
			
			ObjectWithStates newState = levelFactory.GetObjectSettings(character.name);
			
			curChar.SetActive(true);
			
			curChar.entity.SetNewObjectWithStates(newState);
			curChar.go.name = character.name;
			
			curChar.SetPosition(character.position);
		} else {
			CreateCharacter();
		}
	}
	
	//-----------------------------
	//-----------Start/End playing several states-----
	
	private void SetCharactersStatStates()
	{
		for(int i = 0; i < characters.Count; i++) {
			Match3GUICharacter character = characters[i];
			// Plays characterStates[1] once, then loops characterStates[0], with delay -1.
			character.onceState = settings.characterStates[1];
			character.loopedState = settings.characterStates[0];
			character.delay = -1;
		}
		
		gameManager.EnqueueRest(new Match3GUIChangeCharacterState());
	}
	
	public void SetCharactersUnlockStates()
	{
		for(int i = 0; i < characters.Count; i++) {
			Match3GUICharacter character = characters[i];
			// No one-shot state; loops characterStates[2] with delay 0.
			character.onceState = string.Empty;
			character.loopedState = settings.characterStates[2];
			character.delay = 0;
		}

		gameManager.EnqueueRest(new Match3GUIChangeCharacterState());
	}

	public void SetCharactersSuccessStates()
	{
		for (int i = 0; i < characters.Count; i++) {
			Match3GUICharacter character = characters[i];
			// The first character plays weldanoSuccessStates[0], then loops characterStates[0].
			// The others play a toy success state with no loop after it; its index comes from the
			// manager during the tutorial and from settings otherwise.
			if (i == 0) {
				character.onceState = settings.weldanoSuccessStates[0];
				character.loopedState = settings.characterStates[0];
			} else {
				if(Match3GameManager.Instance.IsTutorialOn) {
					character.onceState = settings.characterToySuccessStates[gameManager.ToyIndex];
				} else {
					character.onceState = settings.characterToySuccessStates[settings.ToyIndex];
				}
				character.loopedState = string.Empty;
			}
			character.delay = -1;
		}
		gameManager.EnqueueRest(new Match3GUIChangeCharacterState());
	}
	
	//--------------------
	//-----GameField------
	private void CreateGameField() {
		CustomEntityComponent entity = levelFactory.GetObject("game_field");
		entity.SetState("default", WrapMode.Loop, false);
		
		//position of the game field
		entity.transform.position = new Vector3 (settings.gameFieldOffset.x,settings.gameFieldOffset.y, 0);
		// Adds one sixth to the configured scale: 1.0 gives about 1.1667. The z scale is set to 0.
		float resultScale = settings.gameFieldScale + 1f/6f;
		entity.transform.localScale = new Vector3 (resultScale, resultScale, 0);
		blankGameField = entity.gameObject;
		
		// The board logic runs as a component added to this same GameObject.
		gameField = this.gameObject.AddComponent<Match3GameFieldGUI>();
		gameField.Init();
	}

	public void OnDestroy()
	{
		Destroy (background);
		
		Destroy (foreground);
		
		foreach(Match3GUICharacter character in characters) {
			Destroy(character.go);
		}
		
		// The board may not have been built yet, hence the null check.
		if(gameField != null)
			gameField.OnDestroy();
	}
}
