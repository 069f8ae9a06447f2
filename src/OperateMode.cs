/// <summary>
/// Four lowercase operations: none at zero, then add, update and delete.
/// </summary>
public enum OperateMode
{
	none,
	add,
	update,
	delete
}
