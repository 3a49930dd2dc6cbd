/*
 * Connector kinds, with Unknown as 0 and the other seven numbered 1 to 7.
 */
namespace Welvidor.BelviLix.Features.Electrical
{
	internal enum EConnectorType
	{
		Unknown = 0,
		Electrical,
		Communication,
		Data,
		FireAlarm,
		NurseCall,
		Security,
		Telephone
	}
}
