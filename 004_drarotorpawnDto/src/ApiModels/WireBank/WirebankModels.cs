/*
 * Three API model classes that declare no members.
 */
namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class WirebankSbpMember
{
}

public class Fee
{
}

public class PayoutMethodData
{
}
