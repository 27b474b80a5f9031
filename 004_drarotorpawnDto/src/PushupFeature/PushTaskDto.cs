/*
 * A push mailing task with status, type, creation and execution times, its subtasks and counters
 * of succeeded and completed subtasks.
 */
using System;
using System.Collections.Generic;

namespace drarotor.pawn.Dto.PushupFeature
{
    public class PushTaskDto
    {
        public int Id { get; set; }
        public string Header { get; set; }
        public DateTime? DateExecuted { get; set; }
        public DateTime DateCreated { get; set; }
        public TaskStatus Status { get; set; }
        public TaskType Type { get; set; }
        public IEnumerable<PushSubTaskDto> PushSubTasks { get; set; }
        /// <summary>
        /// Nullable, so an unknown subtask count can be told apart from zero.
        /// </summary>
        public int? SubTasksCount { get; set; }
        public int SubTasksSucceeded { get; set; }
        public int SubsCompleted { get; set; }
        public bool ExtendedStats { get; set; }
    }
}
