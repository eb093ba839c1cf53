/*
 * Two image origins, top-left as 0 and bottom-left as 1.
 */
#region Public enums
public enum eImageOrigin
{
	TopLeft = 0,
	BottomLeft = 1,
}
#endregion
