/*
 * Carries an operation's outcome: success flag, error text and numeric error code.
 */
using System;

namespace GarvoVel.Models
{
    class EntityBase
    {
        public string LastError { get; set; }

        public bool IsSuccess { get; set; }

        public Int32 ErrorCode { get; set; }
    }
}
