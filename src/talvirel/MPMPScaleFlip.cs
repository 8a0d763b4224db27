using UnityEngine;

namespace talvirel
{
	public class MPMPScaleFlip : MonoBehaviour
	{
		public enum Axis {X, Y, Z};
		public Axis axisMode;

		private Transform _t;

		// Use this for initialization
		void Start () 
		{
			DoFlip();
		}
		
		/// <summary>
		/// Negates the scale on the chosen axis on each call, so two calls restore it.
		/// </summary>
		public void DoFlip()
		{
			_t = this.gameObject.transform;

			switch(this.axisMode)
			{
			case Axis.X:
				_t.localScale = new Vector3(_t.localScale.x * -1, _t.localScale.y, _t.localScale.z);
				break;

			case Axis.Y:
				_t.localScale = new Vector3(_t.localScale.x, _t.localScale.y * -1, _t.localScale.z);
				break;
				
			case Axis.Z:
				_t.localScale = new Vector3(_t.localScale.x, _t.localScale.y, _t.localScale.z * -1);
				break;
				
			default:
				break;
			}
		}
	}
}
