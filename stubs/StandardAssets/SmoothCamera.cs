// Stand-ins for Unity's Standard Assets camera scripts SmoothFollow and SmoothLookAt (global namespace):
// in LateUpdate they move / turn their camera towards the target.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10;
	public float height = 5;

	void LateUpdate()
	{
		if (!target) return;
		Vector3 back = target.forward;
		back.y = 0;
		transform.position = target.position - back.normalized * distance + Vector3.up * height;
		transform.LookAt(target);
	}
}

public class SmoothLookAt : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target) transform.LookAt(target);
	}
}
