/*
 * Splash contract: SetupSplash prepares the splash, and psdkStartedEvent reacts when the SDK
 * starts.
 */
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
	public interface IPsdkSplash
	{
		bool SetupSplash();
		void psdkStartedEvent();
	}
}
