/*
 * Carries one report entry as five text fields: date, type, description, status and details.
 */
namespace NVInterface.Models
{
    public class Report
    {
        public string Date { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public string Details { get; set; }
    }
}
