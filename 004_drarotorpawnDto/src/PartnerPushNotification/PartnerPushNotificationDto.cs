/*
 * One push notification sent to a partner: its caption, text, link, send time and success flag,
 * plus the partner's id, code and phone.
 */
using System;

namespace drarotor.pawn.Dto.PartnerPushNotification;

public class PartnerPushNotificationDto
{
    public int Id { get; set; }
    public string Caption { get; set; }
    public string Message { get; set; }
    public DateTime SendDate { get; set; }
    public bool SendSuccess { get; set; }

    public int PartnerId { get; set; }
    public string PartnerCode { get; set; }
    public string PartnerPhone { get; set; }
    public string Url { get; set; }
    public bool DontShowOnMainScreen { get; set; }
}
