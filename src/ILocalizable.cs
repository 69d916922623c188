using UnityEngine;

/// <summary>
/// Implemented by elements whose text must refresh when the language changes.
/// </summary>
public interface ILocalizable
{
	/*
	 * Updated localization text based on current culture
	 */	
	void UpdateLocalization();
}
