using UnityEngine;

/// <summary>
/// A part of the game that GameManager starts with InitializeGame and puts back with ResetGame
/// around every run.
/// </summary>
public interface IResetable
{
	void InitializeGame();

	void ResetGame();
}

/// <summary>
/// A resetable that also takes part in the phases before and after start and reset, and in a
/// resurrection.
/// </summary>
public interface IAdvancedResetable : IResetable
{
	void PreInit();

	void PostInit();

	void PreReset();

	void PostReset();

	void InitResurrection(Vector3 position);

	void EndResurrection();
}
