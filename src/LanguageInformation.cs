/*
 * A language's index in the list, and the identifier that names its localization resource.
 */
using System;

[Serializable]
public class LanguageInformation
{
	public int id;
	public string identifier;
}
