using UnityEngine;

/// <summary>
/// Keeps this wagon a fixed distance behind the pivot it follows, turned to face that pivot.
/// </summary>
[System.Serializable]
public class WagonProcess : MonoBehaviour {
private GameObject masterPivot;
/// <summary>
/// Measured once in StartCar and then held constant.
/// </summary>
private double masterDist;
/// <summary>
/// Set only by StartCar; until then recalcPos does nothing, since masterPivot is unset.
/// </summary>
private bool started = false;

// Recalcula la posición del carro.
public virtual void recalcPos() {
	// Sólo si el carro está empezado a recalcular.
	if (started) {
		// Calculamos distancia y ángulo.
		var SourcePOs = masterPivot.transform.position;
		var TargetPos = this.transform.position;

		// Si hay distancia calculamos y reposicionamos.
		if (Vector3.Distance(SourcePOs,TargetPos) > 0) {
		// A heading from 0 to 360 about Y, pointing from this wagon toward the pivot, with 0 along
		// +Z.
		double TempAngle = calcAng(SourcePOs,TargetPos).y;
		this.transform.eulerAngles = new Vector3(0,(float)TempAngle,0);

		// Recalculamos posición de este vagón
		this.transform.position = DegreesXY(TempAngle+180, masterDist, SourcePOs);
		} // Si
	} // Si
} // recalcPos

// Iniciamos este vagón
public virtual void StartCar(double hdg, GameObject msPivot, GameObject jtPivot) {
	// Guardamos la referencia al pivote del siguiente vagón.
	masterPivot = msPivot;

	// Forzamos rotación de este vagón.
	this.transform.eulerAngles = new Vector3(0,(float)hdg,0);

	// Calculamos distancia entre pivotes de este vagón y el del siguiente.
	masterDist = Vector3.Distance(jtPivot.transform.position, this.transform.position);

	// Recalculamos posición de este vagón
	this.transform.position = DegreesXY(hdg+180, masterDist, masterPivot.transform.position);

	// Iniciamos vagón
	started = true;
} //StartCar

// Calcula los ángulos de un vector3
private Vector3 calcAng(Vector3 src, Vector3 dst) {
	// Calculamos vector resultante de restar los vectores
	var value1 = Vector3.Angle(src-dst, Vector3.forward);

	// Calculamos en positivo o negativo del producto escalar de los vectores con el vector perpendicular a ambos
	var value2 = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src-dst, Vector3.forward))) * -1;

	// Sacamos Y final
	var finalHeight = value2 * value1;
	// Maps negative headings into range, so -90 becomes 270.
	if (finalHeight < 0)
		finalHeight += 360;
	
	var finalValue = new Vector3(0,finalHeight,0);
	// Retornamos la Y calculada.
	return finalValue;
} // calcAng

// Mueve un objeto según su orientación
private Vector3 DegreesXY(double Degs, double Rad, Vector3 tPos)
{
		// Subtracting 90 turns a heading into a trig angle, so heading 0 moves along +Z. With Degs
		// 180 and Rad 2, z drops by 2. Y is kept.
		return new Vector3(tPos.x, tPos.y, tPos.z) { x = (float)(tPos.x + System.Math.Cos((Degs - 90) * (System.Math.PI / 180)) * Rad), z = (float)(tPos.z - System.Math.Sin((Degs - 90) * (System.Math.PI / 180)) * Rad) };
}

public virtual void Main() {}
}
