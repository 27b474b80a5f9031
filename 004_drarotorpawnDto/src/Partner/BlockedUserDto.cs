using System;

namespace drarotor.pawn.Dto.Partner;

/// <summary>
/// Block flag with the date and reason of its last change.
/// </summary>
public class BlockedUserDto
{
    public bool IsBlocked { get; set; }//- признак установлен/снят
    public DateTime? BlockedDateUtc { get; set; } //- дата блокировки/разблокировки
    public string BlockedReason { get; set; }//- тест / причина блокировки
}
