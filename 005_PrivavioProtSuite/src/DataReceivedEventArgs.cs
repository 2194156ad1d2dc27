using System;

namespace Privavio.ProtSuite
{
    /// <summary>
    /// Class for the Ring100Received event arguments.
    /// Класс аргументов события Ring100Received.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs, IDisposable
    {
        private Byte[] data;
        /// <summary>
        /// Constructor.
        /// Конструктор.
        /// </summary>
        /// <param name="data">
        /// The data contained in the Ring100 packet.
        /// Данные, содержащиеся в пакете Ring100.
        /// </param>
        public DataReceivedEventArgs(Byte[] data)
        {
            // Stores the caller's array itself, unchecked and uncopied, so null passes through and
            // later changes by the sender show in Data.
            this.data = data;
        }

        /// <summary>
        /// The data contained in the Ring100 packet.
        /// Данные, содержащиеся в пакете Ring100.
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
