/*
 * Item details and photo data for a ticket, plus a message. Each item can carry its photo as
 * ZfileByte64 text or as the Data byte list, with a flag for whether a photo exists and a rotation
 * value.
 */
using System;
using System.Collections.Generic;
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.Tickets;

public class ZbPhotoAndInfoItem
{
    public string Secnumb { get; set; }
    public string Ranl { get; set; }
    public string Firstranl { get; set; }
    public string Sgsart { get; set; }
    /// <summary>
    /// A string here, unlike the nullable int ProbF in PzInfo.
    /// </summary>
    public string Prob { get; set; }
    public decimal Mass { get; set; }
    public decimal MassP { get; set; }
    public string Text { get; set; }
    public string TextDetail { get; set; }
    public string Brend { get; set; }
    public string Imei { get; set; }
    public string Zfile { get; set; }

    public string ZfileByte64 { get; set; }
    /// <summary>
    /// A List of Byte, not a byte array, so each byte is its own list entry.
    /// </summary>
    public List<Byte> Data { get; set; }
    public bool IsPhotoExists { get; set; }
    public int Rotation { get; set; }
}

public class ZbPhotoAndInfoDto
{
    public string Message { get; set; }
    public List<ZbPhotoAndInfoItem> Items { get; set; }
}
