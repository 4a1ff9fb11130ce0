using System;
using ValraRia.Negocio;

namespace ValraRia.DAO
{
    /// <summary>
    /// Classe de exemplo.
    /// </summary>
    public class Dummy
    {
        /// <summary>
        /// Starts as an empty string, so Value reads "" instead of null before any assignment.
        /// </summary>
        private string value = "";
        
        /// <summary>
        /// Propriedade de exemplo.
        /// </summary>
        public string Value { 
            get 
            { 
                return value; 
            } 
            
            set 
            { 
                // The field needs this. because the setter's implicit value parameter has the same
                // name.
                this.value = value; 
            } 
        }

        /// <summary>
        /// Método de exemplo.
        /// </summary>
        public void Execute(string value)
        {
            try
            {
                Value = value;
            }
            catch (Exception ex)
            {
                Logger log = new Logger(Value);
                log.WriteLog(ex);
                // Any caught exception is logged first, then rethrown as InvalidCastException with
                // the same message and the original kept as InnerException.
                throw new InvalidCastException(ex.Message, ex);
            }
        }
    }
}
