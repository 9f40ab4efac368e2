using UnityEngine;

namespace PriraRen.Skeleton
{
	/// <summary>
	/// One step of the boot. BootManager calls Init, then waits until IsBootFinished is true.
	/// </summary>
	public abstract class AbstractBootInstance : MonoBehaviour
	{
		public abstract bool IsBootFinished { get; }

		public abstract void Init();
	}
}
