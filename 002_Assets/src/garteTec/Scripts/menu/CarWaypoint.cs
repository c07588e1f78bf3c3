using UnityEngine;
using System;

/// <summary>
/// Node of a vehicle path graph; Next holds the possible successors.
/// </summary>
[Serializable]
public class CarWaypoint : MonoBehaviour
{
	public CarWaypoint() {
		pointFunction = string.Empty;
	}
	
    public CarWaypoint[] Next;
    public bool isInverted;
    public float Speed;
    public string pointFunction;

	public virtual void OnDrawGizmos(){
		
		Vector3 srcPos;

		Gizmos.color = new Color(0.0F, 1.0F, 0.0F, 0.3F);
		// Green 0.5×0.3×0.5 marker, smaller than the airport node marker.
		Gizmos.DrawCube (transform.position, new Vector3 (0.5F, 0.3F, 0.5F));
		
		// Dibujamos líneas a los posibles siguientes.
		if(Next != null)
		{
			// Posición actual
			srcPos = transform.position; 
			// Lines are drawn 0.16 above both points. Null successors are skipped.
			srcPos.y+=0.16F;
			for(int counter=0; counter < Next.Length; counter++)
			{
				// Si no es null, sacamos la posición y dibujamos la línea.
				if (Next[counter] != null)
				{
					Vector3 targPos = Next[counter].transform.position;
					targPos.y +=0.16F;
					Gizmos.color = Color.green;
					Gizmos.DrawLine(srcPos, targPos);
				} // si
			} // for
		} // if
	} // OnDrawGizmos

	public virtual void Main(){}
} // CarWaypoint
