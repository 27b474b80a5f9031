/*
 * State of an email task: ids, creation and execution times, status, sub-tasks with their counts,
 * and an ExtendedStats flag. DateExecuted is nullable, unlike DateCreated. SubTasksCount is
 * nullable, while the succeeded and completed counts are plain ints.
 */
using drarotor.pawn.Dto.PushupFeature;
using System;
using System.Collections.Generic;
using drarotor.pawn.Dto.EmailupFeature;

namespace drarotor.pawn.Dto.EmailupFeature
{
    public class EmailTaskDto
    {
        public int Id { get; set; }
        public long DashamailId { get; set; }
        public DateTime? DateExecuted { get; set; }
        public DateTime DateCreated { get; set; }
        public TaskStatus Status { get; set; }

        public IEnumerable<EmailSubTaskDto> EmailSubTasks { get; set; }

        public int? SubTasksCount { get; set; }
        public int SubTasksSucceeded { get; set; }
        public int SubsCompleted { get; set; }

        public bool ExtendedStats { get; set; }
    }
}
