/*
 * Holds one quarantined file's id, its original and quarantine paths, and when it was detected.
 */
using System;

namespace NVInterface.Models
{
    public class QuarantineItem
    {
        public int Id { get; set; }
        public string OriginalPath { get; set; }
        public string QuarantinePath { get; set; }
        public DateTime DateDetected { get; set; }
    }
}
