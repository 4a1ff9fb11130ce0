/*
 * Checks the Logger lifecycle in a fresh per-test data folder: the constructor creates the file,
 * each WriteLog call appends one line (an exception gives its message) and sets Error, and Delete
 * removes the file.
 */
using System;
using System.IO;
using ValraRia.Negocio;
using Xunit;

namespace ValraRia.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void EscribeLosErroresYBorraElFichero()
        {
            Datos datos = new Datos();
            string ruta = datos.Ruta("errores.log");
            Logger log = new Logger(ruta);
            Assert.True(File.Exists(ruta));
            Assert.False(log.Error);

            log.WriteLog(new InvalidOperationException("Fallo al leer"));
            log.WriteLog("Segunda línea");

            Assert.True(log.Error);
            Assert.Equal(new[] { "Fallo al leer", "Segunda línea" }, File.ReadAllLines(ruta));
            log.Delete();
            Assert.False(File.Exists(ruta));
        }
    }
}
