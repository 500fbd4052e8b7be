/*
 * Names a doctor and an untilDay count, which defaults to 90 when the request omits it.
 */
namespace OnlineClinic.DTO.ScheduleDTO
{
    public class RequestGenerateDTO
    {
        public string doctorId { get; set; }

        public int untilDay { get; set; } = 90;
    }
}
