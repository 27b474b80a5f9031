using System;

namespace drarotor.pawn.Dto.Partner;

/// <summary>
/// Deletion flag with the date and reason it was set.
/// </summary>
public class DeletedUserDto
{
    public bool IsDeleted { get; set; }//- признак установлен/снят
    public DateTime? DeleteDate { get; set; }//- дата удаления
    public string DeleteReason { get; set; }//- текст / причина удаления
}
