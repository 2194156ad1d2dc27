using System;

namespace Privavio.ProtSuite
{
    /// <summary>
    /// Class for the DataReceived event arguments.
    /// Класс аргументов события DataReceived.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs, IDisposable
    {
        private Byte[] data;
        /// <summary>
        /// Constructor.
        /// Конструктор.
        /// </summary>
        /// <param name="data">
        /// The data contained in the received telegram.
        /// Данные, содержащиеся в принятой телеграмме.
        /// </param>
        public DataReceivedEventArgs(Byte[] data)
        {
            // Stores the caller's array itself, unchecked and uncopied, so null passes through and
            // later changes by the sender show in Data.
            this.data = data;
        }

        /// <summary>
        /// The data contained in the received telegram.
        /// Данные, содержащиеся в принятой телеграмме.
        /// </summary>
        public Byte[] Data
        {
            // All subscribers share this one array, so bytes one handler changes are seen by the
            // others.
            get { return data; }
        }

        #region IDisposable Members

        public void Dispose()
        {
        }
        #endregion
    }
}
