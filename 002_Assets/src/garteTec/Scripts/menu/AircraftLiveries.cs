/*
 * Serializable livery data: each livery names an object, material index and texture.
 * AircraftLiveries groups the liveries of one company with its icon, flag, names and selection
 * flags.
 */
using System;
using UnityEngine;

[Serializable]
public class livery
{
	public livery() {
		@object = string.Empty;
		nightTexture = true;
	}

    public string @object;
    public int materialIndex;
    public bool nightTexture;
    public Texture texture;
}

[Serializable]
public class AircraftLiveries : MonoBehaviour
{
	public AircraftLiveries() {
		productID = string.Empty;
		Name = string.Empty;
		ICAO = string.Empty;
	}

    public string productID;
    public int CompanyCode;
    public Texture2D Icon;
    public Texture Flag;
    public bool Selected;
    public bool Buyed;
    public string Name;
    public string ICAO;
    public livery[] Textures;
	public virtual void Main(){}
}
