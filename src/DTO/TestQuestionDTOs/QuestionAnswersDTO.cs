/*
 * Shapes a question with its answer choices, plain and AR, as value–text pairs built by choiceDTO.
 */
namespace OnlineClinic.DTO.TestQuestionDTOs
{
    public class QuestionAnswersDTO
    {
        public int id {  get; set; }
        public string question { get; set; }
        public string questionAR { get; set; }
        public List<choiceDTO> choices { get; set; }

        public List<choiceDTO>? choicesAR { get; set; }
    }
}
