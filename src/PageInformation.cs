/*
 * A page's index in its book and the scene that shows it.
 */
using System;

[Serializable]
public class PageInformation
{
	public int id;
	public string sceneName;
}
