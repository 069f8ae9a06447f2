/*
 * Share targets as bit flags, where each member is a distinct power of two so they combine with
 * `|`, for example Facebook | Twitter = 6.
 */
namespace TabTale.Plugins.PSDK
{
/// <summary>
/// Diffusion platform.
/// </summary>
	[System.Flags]
	public enum DiffusionPlatform  
	{
		Custom = 1,
		Facebook = 1 << 1,
		Twitter = 1 << 2,
		Weibo = 1 << 3,
		Message =  1 << 4,
		Mail = 1 << 5,
		Print =  1 << 6,
		Copy =  1 << 7,
		AssignToContact = 1 << 8,
		SaveToCameraRoll = 1 << 9,
		ReadingList = 1<< 10,
		Flickr = 1 << 11,
		Vimeo = 1 << 12,
		TencentWeibo = 1 << 13,
		AirDrop = 1 << 14
	}

}
