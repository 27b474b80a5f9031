/*
 * An SMS mailing task shaped like PushTaskDto, with a sender type in place of a header and type:
 * status, times, subtasks and counters.
 */
using drarotor.pawn.Dto.PushupFeature;
using System;
using System.Collections.Generic;

namespace drarotor.pawn.Dto.SmsupFeature
{
    public class SmsTaskDto
    {
        public int Id { get; set; }
        public string SenderType { get; set; }
        public DateTime? DateExecuted { get; set; }
        public DateTime DateCreated { get; set; }

        public TaskStatus Status { get; set; }
        public IEnumerable<SmsSubTaskDto> SmsSubTasks { get; set; }
        /// <summary>
        /// Nullable, unlike the succeeded and completed counters, so an unknown count is not zero.
        /// </summary>
        public int? SubTasksCount { get; set; }
        public int SubTasksSucceeded { get; set; }
        public int SubsCompleted { get; set; }
        public bool ExtendedStats { get; set; }
    }
}
