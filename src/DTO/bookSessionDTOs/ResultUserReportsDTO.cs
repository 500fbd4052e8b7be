/*
 * Flattens a User's profile into the summary sent back with a patient's session reports.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.bookSessionDTOs
{
    public class ResultUserReportsDTO
    {
        public string name { get; set; }
        public GenderType gender { get; set; }
        public string? language { get; set; }
        public string? country { get; set; }
        public string? maritalStatus { get; set; }
        public string? job { get; set; }
        public int? age { get; set; }
        public List<PatientSessionReportDTO> reports { get; set; }

        /// <summary>
        /// Age is the year difference, minus one if this year's birthday is still ahead; someone
        /// born 30 years back whose birthday is next month gets 29. reports is not set here.
        /// </summary>
        static public ResultUserReportsDTO GetDTO(User user)
        {
            return new ResultUserReportsDTO
            {
                name = user.UserName,
                gender = user.Gender,
                country = user.Country,
                maritalStatus = user.MaritalStatus,
                job = user.Job,
                language = user.Language,

                age = user.BirthDay==null? null: DateTime.Now.Year- user.BirthDay.Value.Year - (user.BirthDay.Value.AddYears(DateTime.Now.Year - user.BirthDay.Value.Year) > DateTime.Now ? 1 : 0),
            };
        }
    }
}
