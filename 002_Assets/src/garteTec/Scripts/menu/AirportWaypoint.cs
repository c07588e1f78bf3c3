using UnityEngine;
using System;

[Serializable]
public class AirportWaypoint : MonoBehaviour
{
	public AirportWaypoint() {
		pointFunction = string.Empty;
		canView = true;
		sensorAngle = 80;
	}

    public AirportWaypoint[] Next;
    public int exitType;
    public bool isInverted;
    public float Speed;
    public float Pitch;
    public string pointFunction;
    public bool canGate;
    public bool canView;
    public bool canWait;
    public bool exitLock;
    public bool onRunway;
    public float sensorAngle;

	public virtual void OnDrawGizmos(){
		
		// Editor-only marker: a translucent red 5×1×5 box at the node.
		Gizmos.color = new Color(1.0F, 0.0F, 0.0F, 0.3F);
		Gizmos.DrawCube (transform.position, new Vector3 (5.0F, 1.0F, 5.0F));

		// Dibujamos líneas a los posibles siguientes.
		if(Next != null) {
			// Posición actual
			Vector3 srcPos = transform.position; 
			// Lines are drawn 0.16 above both points so they show above the marker base. Null
			// successors are skipped.
			srcPos.y = srcPos.y + 0.16F;
			for(int counter=0; counter < Next.Length; counter++) {
				// Si no es null, sacamos la posición y dibujamos la línea.
				if (Next[counter] != null) {
					Vector3 targPos = Next[counter].transform.position;
					targPos.y = targPos.y + 0.16F;
					Gizmos.color = Color.green;
					Gizmos.DrawLine(srcPos, targPos);
				} // si
			} // for
		} // if
	} // OnDrawGizmos

	public virtual void Main(){}
}
