using UnityEngine;

/// <summary>
/// Values a button carries: a language button's identifier, a page button's step (+1 next, -1 previous).
/// </summary>
public class ButtonMessageParameters : MonoBehaviour
{
	public string stringParam;
	public int intParam;
}
