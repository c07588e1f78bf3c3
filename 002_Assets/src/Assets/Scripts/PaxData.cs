/*
 * Holds the male and female passenger prefabs for ramp and gate, plus their clothing textures.
 */
using System;
using UnityEngine;

[Serializable]
public class PaxData : MonoBehaviour
{
	public GameObject femaleObjectRamp;

	public GameObject maleObjectRamp;

	public GameObject femaleObjectGate;

	public GameObject maleObjectGate;

	public Texture[] maleClothes;

	public Texture[] femaleClothes;
}
