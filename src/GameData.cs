/*
 * Serializable save state for Play Games reporting. Each achievement has an earned flag and a
 * Reported flag, which PlayServicesReport sets from the service callback. It also holds a count of
 * pending Omniscient increments and a queue of matches. The constructor starts every achievement
 * unearned and unreported.
 */
using UnityEngine;


[System.Serializable]
public class GameData {

	/// <summary>
	/// Set when something could not be sent; PlayServicesReport.ReportPending does nothing unless
	/// this is true.
	/// </summary>
	public bool toReport;

	public bool polyglot;
	public bool polyglotReported;

	public bool monocular;
	public bool monocularReported;

	public bool binocular;
	public bool binocularReported;

	public bool telescope;
	public bool telescopeReported;

	public bool goodEye;
	public bool goodEyeReported;

	public bool perfectVision;
	public bool perfectVisionReported;

	public bool ultraVision;
	public bool ultraVisionReported;

	public bool theSeeker;
	public bool theSeekerReported;

	//Accumulate the amount of games played since last aceess to Play Services.
	public int gamesOmnicientToReport;

	public bool matchesToReport;
	public MatchData[] Matches;


	public GameData() {

		toReport = false;

		polyglot = false;
		polyglotReported = false;

		monocular = false;
		monocularReported = false;

		binocular = false;
		binocularReported = false;

		telescope = false;
		telescopeReported = false;

		goodEye = false;
		goodEyeReported = false;

		perfectVision = false;
		perfectVisionReported = false;

		ultraVision = false;
		ultraVisionReported = false;

		theSeeker = false;
		theSeekerReported = false;

		gamesOmnicientToReport = 0;

		matchesToReport = false;
	}
}
