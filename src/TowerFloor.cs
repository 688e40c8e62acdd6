/*
 * Pairs a floor number with the staircases on its left and right.
 */
using UnityEngine;

public class TowerFloor : MonoBehaviour 
{
	public int floorNumber;
	public Staircase leftStaircase;
	public Staircase RightStaircase;
}
