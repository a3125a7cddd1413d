/*
 * Records the achievements earned in a finished game and posts them, with the score, to Google
 * Play Games through Unity's Social API. ReportGame sets each earned flag in the shared GameData
 * and reports at once when signed in. Offline, it sets toReport, counts an Omniscient increment
 * and queues the match. Each achievement callback stores its success in the Reported flag, so a
 * failure leaves that achievement to ReportPending. ReportPending replays earned-but-unreported
 * flags, pending increments and queued matches once signed in.
 */
using UnityEngine;


public static class PlayServicesReport {

	/// <summary>
	/// The thresholds are exclusive: an easy game scoring 121 earns monocular, but one scoring 120
	/// does not.
	/// </summary>
	public const int scoreMonocular = 120;
	public const int scoreBinocular = 100;
	public const int scoreTelescope = 80;
	public const int scoreGoodEye = 100;
	public const int scorePerfectVision = 150;
	public const int scoreUltraVision = 200;

	public static void ReportGame(GameType gameType, int puntaje) {

		// Sign-in state is read once, and every branch below uses this snapshot.
		bool connected = Social.localUser.authenticated;

		//polyglot
		if (GameGeneralManager.gameGeneralManager.secondLanguageActive && !GameGeneralManager.gameGeneralManager.gameData.polyglotReported) {
			GameGeneralManager.gameGeneralManager.gameData.polyglot = true;
			if (connected)
				ReportPolyglot ();
		}

		//monocular
		if (gameType == GameType.easy && puntaje > scoreMonocular && !GameGeneralManager.gameGeneralManager.gameData.monocularReported) {
			GameGeneralManager.gameGeneralManager.gameData.monocular = true;
			if (connected)
				ReportMonocular ();
		}

		//binocular
		if (gameType == GameType.medium && puntaje > scoreBinocular && !GameGeneralManager.gameGeneralManager.gameData.binocularReported) {
			GameGeneralManager.gameGeneralManager.gameData.binocular = true;
			if (connected)
				ReportBinocular ();
		}

		//telescope
		if (gameType == GameType.hard && puntaje > scoreTelescope && !GameGeneralManager.gameGeneralManager.gameData.telescopeReported) {
			GameGeneralManager.gameGeneralManager.gameData.telescope = true;
			if (connected)
				ReportTelescope ();
		}

		//goodEye
		if (puntaje > scoreGoodEye && !GameGeneralManager.gameGeneralManager.gameData.goodEyeReported) {
			GameGeneralManager.gameGeneralManager.gameData.goodEye = true;
			if (connected)
				ReportGoodEye ();
		}

		//perfectVision
		if (puntaje > scorePerfectVision && !GameGeneralManager.gameGeneralManager.gameData.perfectVisionReported) {
			GameGeneralManager.gameGeneralManager.gameData.perfectVision = true;
			if (connected)
				ReportPerfectVision ();
		}

		//ultraVision
		if (puntaje > scoreUltraVision && !GameGeneralManager.gameGeneralManager.gameData.ultraVisionReported) {
			GameGeneralManager.gameGeneralManager.gameData.ultraVision = true;
			if (connected)
				ReportUltraVision ();
		}

		//theSeeker
		if (GameGeneralManager.gameGeneralManager.gamesPlayed > 10 && !GameGeneralManager.gameGeneralManager.gameData.theSeekerReported) {
			GameGeneralManager.gameGeneralManager.gameData.theSeeker = true;
			if (connected)
				ReportSeeker ();
		}

		//omnicient
		if (connected) {
			ReportOmnicient ();
			ReportLeaderboards (gameType, puntaje);
		} else {
			GameGeneralManager.gameGeneralManager.gameData.toReport = true;
			GameGeneralManager.gameGeneralManager.gameData.gamesOmnicientToReport++;
			GameGeneralManager.gameGeneralManager.SaveScoreToReport (new MatchData (gameType, puntaje, true, false));
		}
	}

	private static void ReportPolyglot() {
		// A progress of 100 unlocks the achievement; a failed callback writes false, which keeps
		// it pending for ReportPending.
		Social.ReportProgress("ACHIEVEMENT_POLYGLOT_ID", 100, (bool success) => {
			GameGeneralManager.gameGeneralManager.gameData.polyglotReported = success;
		});
	}

	private static void ReportMonocular() {
		Social.ReportProgress("ACHIEVEMENT_MONOCULAR_ID", 100, (bool success) => {
			GameGeneralManager.gameGeneralManager.gameData.monocularReported = success;
		});
	}

	private static void ReportBinocular() {
		Social.ReportProgress("ACHIEVEMENT_BINOCULAR_ID", 100, (bool success) => {
			GameGeneralManager.gameGeneralManager.gameData.binocularReported = success;
		});
	}

	private static void ReportTelescope() {
		Social.ReportProgress("ACHIEVEMENT_TELESCOPE_ID", 100, (bool success) => {
			GameGeneralManager.gameGeneralManager.gameData.telescopeReported = success;
		});
	}

	private static void ReportGoodEye() {
		Social.ReportProgress("ACHIEVEMENT_GOOD_EYE_ID", 100, (bool success) => {
			GameGeneralManager.gameGeneralManager.gameData.goodEyeReported = success;
		});
	}

	private static void ReportPerfectVision() {
		Social.ReportProgress("ACHIEVEMENT_PERFECT_VISION_ID", 100, (bool success) => {
			GameGeneralManager.gameGeneralManager.gameData.perfectVisionReported = success;
		});
	}

	private static void ReportUltraVision() {
		Social.ReportProgress("ACHIEVEMENT_ULTRA_VISION_ID", 100, (bool success) => {
			GameGeneralManager.gameGeneralManager.gameData.ultraVisionReported = success;
		});
	}

	private static void ReportSeeker() {
		Social.ReportProgress("ACHIEVEMENT_THE_SEEKER_ID", 100, (bool success) => {
			GameGeneralManager.gameGeneralManager.gameData.theSeekerReported = success;
		});
	}

	/// <summary>
	/// Only easy, medium and hard have leaderboards, so any other GameType is not posted. A failed
	/// post queues the match again through SaveScoreToReport.
	/// </summary>
	private static void ReportLeaderboards(GameType tipoJuego, int score) {

		if (tipoJuego == GameType.easy) {
			Social.ReportScore(score, "LEADERBOARD_EASY_ID", (bool success) => {
				if (!success) {
					GameGeneralManager.gameGeneralManager.SaveScoreToReport (new MatchData (tipoJuego, score, true, false));
				}
			});
		}
		else if (tipoJuego == GameType.medium) {
			Social.ReportScore(score, "LEADERBOARD_MEDIUM_ID", (bool success) => {
				if (!success) {
					GameGeneralManager.gameGeneralManager.SaveScoreToReport (new MatchData (tipoJuego, score, true, false));
				}
			});
		}
		else if (tipoJuego == GameType.hard) {
			Social.ReportScore(score, "LEADERBOARD_HARD_ID", (bool success) => {
				if (!success) {
					GameGeneralManager.gameGeneralManager.SaveScoreToReport (new MatchData (tipoJuego, score, true, false));
				}
			});
		}
	}


	/// <summary>
	/// Casts Social.Active to PlayGamesPlatform for the incremental call, so this needs that
	/// platform to be active. A failed step is added back to the pending count and sets toReport.
	/// </summary>
	private static void ReportOmnicient() {
		((GooglePlayGames.PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_OMNISCIENT_ID", 1, (bool success) => {
			if (!success) {
				GameGeneralManager.gameGeneralManager.gameData.gamesOmnicientToReport++;
				GameGeneralManager.gameGeneralManager.gameData.toReport = true;
			}
		});
	}

	public static void ReportPending () {
		// Does nothing unless signed in and something was flagged by toReport.
		if (Social.localUser.authenticated && GameGeneralManager.gameGeneralManager.gameData.toReport) {

			if (!GameGeneralManager.gameGeneralManager.gameData.polyglotReported && GameGeneralManager.gameGeneralManager.gameData.polyglot) {
				ReportPolyglot ();
			}

			if (!GameGeneralManager.gameGeneralManager.gameData.monocularReported && GameGeneralManager.gameGeneralManager.gameData.monocular) {
				ReportMonocular ();
			}

			if (!GameGeneralManager.gameGeneralManager.gameData.binocularReported && GameGeneralManager.gameGeneralManager.gameData.binocular) {
				ReportBinocular ();
			}

			if (!GameGeneralManager.gameGeneralManager.gameData.telescopeReported && GameGeneralManager.gameGeneralManager.gameData.telescope) {
				ReportTelescope ();
			}

			if (!GameGeneralManager.gameGeneralManager.gameData.goodEyeReported && GameGeneralManager.gameGeneralManager.gameData.goodEye) {
				ReportGoodEye ();
			}

			if (!GameGeneralManager.gameGeneralManager.gameData.perfectVisionReported && GameGeneralManager.gameGeneralManager.gameData.perfectVision) {
				ReportPerfectVision ();
			}

			if (!GameGeneralManager.gameGeneralManager.gameData.ultraVisionReported && GameGeneralManager.gameGeneralManager.gameData.ultraVision) {
				ReportUltraVision ();
			}

			if (!GameGeneralManager.gameGeneralManager.gameData.theSeekerReported && GameGeneralManager.gameGeneralManager.gameData.theSeeker) {
				ReportSeeker ();
			}

			// The count is copied first and each send decrements the field, while failed callbacks
			// add back to it. For example, 3 pending sends 3 increments and leaves 0; if one of
			// them fails, the count returns to 1.
			int pendingGames = GameGeneralManager.gameGeneralManager.gameData.gamesOmnicientToReport;
			for (int i = 0; i < pendingGames; i++) {
				ReportOmnicient ();
				GameGeneralManager.gameGeneralManager.gameData.gamesOmnicientToReport--;
			}

			// Matches must be non-null whenever matchesToReport is set.
			if (GameGeneralManager.gameGeneralManager.gameData.matchesToReport) {
				for (int i = 0; i < GameGeneralManager.gameGeneralManager.gameData.Matches.Length; i++) {
					if (GameGeneralManager.gameGeneralManager.gameData.Matches [i].used && !GameGeneralManager.gameGeneralManager.gameData.Matches [i].publish) {
						// Each entry is marked published before posting. A failed post queues a
						// new MatchData through ReportLeaderboards instead of restoring this
						// entry.
						GameGeneralManager.gameGeneralManager.gameData.Matches [i].used = false;
						GameGeneralManager.gameGeneralManager.gameData.Matches [i].publish = true;
						ReportLeaderboards (GameGeneralManager.gameGeneralManager.gameData.Matches [i].matchType, GameGeneralManager.gameGeneralManager.gameData.Matches [i].score);
					}
				}
			}
		}
	}
}
