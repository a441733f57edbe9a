/*
 * An empty component, which Program adds to the DataManager object.
 */
using UnityEngine;

public class PlayerDataManager : MonoBehaviour
{
}
