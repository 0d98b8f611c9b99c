/*
 * Root of the game logic. It takes settings and session from the game manager before building the
 * field, because field generation calls GetRandomIndex, which reads the session.
 */
using UnityEngine;

public class MRLogic {

	public MRGameManager gameManager;
	private readonly MRSettings settings;
	public MRGameFieldLogic gameField;
	private MRLogicGameSession session;

	public MRLogic(MRGameManager gameManager) {
		this.gameManager = gameManager;
		settings = gameManager.settings;
		session = gameManager.session;

		CreateGameField();
	}
	
	public MRSettings Settings {
		get { return settings; }
	}

	/// <summary>
	/// The int overload of Random.Range excludes the upper bound, so fieldMaxNum 5 yields 1 to 5.
	/// </summary>
	public int GetRandomIndex() {
		int val = Random.Range(1, session.fieldMaxNum + 1);
		return val;
	}

	private void CreateGameField() {
		gameField = new MRGameFieldLogic(this);
	}
}
