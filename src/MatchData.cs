/*
 * Holds one game's type and score for later leaderboard posting; used marks it pending and publish
 * marks it sent.
 */
using UnityEngine;


[System.Serializable]
public class MatchData {

	public GameType matchType;
	public int score;
	public bool used;
	public bool publish;

	public MatchData() {
	
	}

	public MatchData(GameType tipoJuego, int puntaje, bool usado, bool publicado) {
		matchType = tipoJuego;
		score = puntaje;
		used = usado;
		publish = publicado;
	}
}
