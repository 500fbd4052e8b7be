/*
 * Enums that label clips by media format and by intended audience.
 */
namespace OnlineClinic.Entities;

public enum ClipCategory
{
 audio,
 video,
 text
}

public enum ClipType
{
 Men,
 Women,
 Childern
}
