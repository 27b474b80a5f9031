using System.Collections.Generic;

namespace drarotor.pawn.Dto.Sap
{
    /// <summary>
    /// Базовый результат операции
    /// </summary>
    public class BaseResult
    {
        /// <summary>
        /// Признак успешного выполнения
        /// </summary>
        public bool IsSuccess { get; set; }
        
        /// <summary>
        /// Список сообщений об ошибках
        /// </summary>
        public List<string> Messages { get; set; } = new();
    }
}
