/// <summary>
/// Nine role item kinds, valued zero to eight in declared order.
/// </summary>
public enum RoleItemTypes
{
	LianDaXiao,
	YanShangXia,
	YanKuanZhai,
	BiZiShangXia,
	BiZiKuanZhai,
	BiZiGaoDi,
	ZuiHouBao,
	ZuiKuanZhai,
	XiaBaChangDuan
}
