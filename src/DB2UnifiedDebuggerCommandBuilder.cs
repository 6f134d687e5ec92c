/*
 * Builds and caches the ADO.NET stored-procedure commands that call the debugger procedures in the
 * SYSPROC schema, one command per procedure. Each public Get method returns the command held in a
 * matching field. It creates that command on the first call through a protected virtual build
 * method and returns the same instance on every later call. Every build method asks the connection
 * passed to the constructor for a stored-procedure command, then creates, configures and adds its
 * named parameters in a fixed order, leaving each Value null for the caller to fill. Binary
 * parameters go through a shared helper that uses the DB2-specific Blob type when the underlying
 * parameter is a DB2Parameter and falls back to DbType.Binary otherwise.
 */
using System;
using System.Data;
using System.Data.Common;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>
    /// Supplies the DB2 form of the debugger command set. Callers get commands through the
    /// overridden Get methods. A subclass can override any build method to change a procedure name
    /// or a parameter list and still keep the caching those Get methods provide.
    /// </summary>
    public class DB2UnifiedDebuggerCommandBuilder : DebuggerCommandBuilder
    {
        /// <summary>
        /// Cache for the command returned by GetInitializeClientCommand, null until the first call
        /// builds it. The eight fields below follow the same pattern, one per Get method. None of
        /// the nine is set back to null anywhere in this class, so a built command is kept as long
        /// as this builder lives.
        /// </summary>
        private VSCommand initializeClientCommand = null;
        private VSCommand recvClientReportsCommand = null;
        private VSCommand sendClientCommandsCommand = null;
        private VSCommand sendClientRequestsCommand = null;
        private VSCommand terminateClientCommand = null;
        private VSCommand endSessionManagerCommand = null;
        private VSCommand lookupSessionManagerCommand = null;
        private VSCommand pingSessionManagerCommand = null;
        private VSCommand runSessionManagerCommand = null;

        /// <summary>
        /// Connection that creates every command. It is read lazily inside the build methods, so it
        /// must still be usable when each Get method first runs, not only at construction time.
        /// </summary>
        private VSConnectionDB2 conn = null;
        /// <summary>
        /// Stores the connection without checking it. A null connection is accepted here and only
        /// fails, with a NullReferenceException, when the first Get call reaches conn.CreateCommand
        /// in a build method.
        /// </summary>
        public DB2UnifiedDebuggerCommandBuilder(VSConnectionDB2 connection)
        {
            this.conn = connection; //we need connection later in build..() methods
        }

        /// <summary>
        /// Marks a parameter as carrying binary data and is called for every XML and binary payload
        /// parameter in this class. It checks the concrete type behind DbParameterInst, so the same
        /// build methods work with whichever provider sits underneath. Callers run it right after
        /// setting the name and before setting Size or Direction, and it sets neither of those
        /// itself.
        /// </summary>
        private static void SetDB2TypeAsBinary(VSParameter p)
        {
            if (p.DbParameterInst is DB2Parameter)
            {
                // v8.2.4+ DB2Parameter DB2Type superceedes DbType.
                // Hand-built commands (created with DbType) need DB2Type set explicitly.
                ((DB2Parameter)p.DbParameterInst).DB2Type = DB2Type.Blob;
            }
            else
            {
                // Should "never" occur because entire DB2 product line supports DB2;
                // but some people have tweaked this provider to support other Undelying ADO.NET providers.
                p.DbParameterInst.DbType = DbType.Binary;
            }
        }

        /// <summary>
        /// Builds the call to SYSPROC.DBG_InitializeClient with four parameters in this order:
        /// HOST, PORT, an XMLREQUEST input and an XMLREPLY output. The command comes back with no
        /// values, so the caller fills HOST, PORT and XMLREQUEST before executing it and reads
        /// XMLREPLY afterwards.
        /// </summary>
        protected virtual VSCommand buildInitializeClientCommand()
        {
            // CommandType.StoredProcedure makes the provider treat the text as a procedure name
            // rather than as an SQL statement, and the parameters added below are passed to that
            // procedure.
            VSCommand command = conn.CreateCommand("SYSPROC.DBG_InitializeClient", System.Data.CommandType.StoredProcedure);
            // Each parameter is created through the command wrapper and then attached by an
            // explicit Add to DbCommandInst.Parameters. The order of the Add calls fixes each
            // parameter's index in the collection.
            VSParameter xhost = command.CreateParameter();
            xhost.DbParameterInst.ParameterName = "HOST";
            xhost.DbParameterInst.DbType = System.Data.DbType.AnsiString;
            // Size gives HOST a maximum of 128 characters, and DbType.AnsiString sends it as a
            // non-Unicode string.
            xhost.DbParameterInst.Size = 128;         
            // SourceColumn, SourceColumnNullMapping and SourceVersion only come into play when a
            // data adapter binds the parameter to a DataRow. For a direct call they carry no data,
            // and each build method sets SourceColumn to the parameter's own name.
            xhost.DbParameterInst.SourceColumnNullMapping = false;
            xhost.DbParameterInst.SourceColumn = "HOST";
            xhost.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            // Value starts as null, so a freshly built command carries no data. Because the
            // command is cached and reused, whatever a caller assigns stays in place until the
            // next caller overwrites it.
            xhost.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xhost.DbParameterInst);

            VSParameter xport = command.CreateParameter();
            xport.DbParameterInst.ParameterName = "PORT";
            // PORT travels as a 32-bit integer. It needs no Size because the width of Int32 is
            // fixed.
            xport.DbParameterInst.DbType = System.Data.DbType.Int32;
            xport.DbParameterInst.Direction = System.Data.ParameterDirection.Input;
            xport.DbParameterInst.SourceColumnNullMapping = false;
            xport.DbParameterInst.SourceColumn = "PORT";
            xport.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xport.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xport.DbParameterInst);

            VSParameter xmlrequest = command.CreateParameter();
            xmlrequest.DbParameterInst.ParameterName = "XMLREQUEST";
            SetDB2TypeAsBinary(xmlrequest);			// for additional lengths of binary data.
            // 32768 bytes is the size declared for the request payload. Every XML and binary
            // parameter in this class that sets a Size uses this same value.
            xmlrequest.DbParameterInst.Size = 32768;
            xmlrequest.DbParameterInst.Direction = System.Data.ParameterDirection.Input;
            xmlrequest.DbParameterInst.SourceColumnNullMapping = false;
            xmlrequest.DbParameterInst.SourceColumn = "XMLREQUEST";
            xmlrequest.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmlrequest.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xmlrequest.DbParameterInst);

            VSParameter xmlreply = command.CreateParameter();
            xmlreply.DbParameterInst.ParameterName = "XMLREPLY";
            SetDB2TypeAsBinary(xmlreply);			// for additional lengths of binary data.
            xmlreply.DbParameterInst.Size = 32768;
            // As an Output parameter, XMLREPLY has its Value filled by the provider after
            // execution. Size sets the buffer for the reply, here 32768 bytes.
            xmlreply.DbParameterInst.Direction = System.Data.ParameterDirection.Output;
            xmlreply.DbParameterInst.SourceColumnNullMapping = false;
            xmlreply.DbParameterInst.SourceColumn = "XMLREPLY";
            xmlreply.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmlreply.DbParameterInst.Value = null;
                
            command.DbCommandInst.Parameters.Add(xmlreply.DbParameterInst);

            // The command is returned unexecuted. GetInitializeClientCommand stores it so this
            // method runs at most once per builder.
            return command;
        }

        /// <summary>
        /// Builds the call to SYSPROC.DBG_RecvClientReports. It takes HOST, PORT and XMLREQUEST as
        /// inputs and declares three outputs, XMLREPLY, XMLDATA and BINDATA, each with a 32768-byte
        /// buffer. It is the command with the most outputs in this class.
        /// </summary>
        protected virtual VSCommand buildRecvClientReportsCommand()
        {
            VSCommand command = conn.CreateCommand("SYSPROC.DBG_RecvClientReports", System.Data.CommandType.StoredProcedure);

            VSParameter xhost = command.CreateParameter();
            xhost.DbParameterInst.ParameterName = "HOST";
            xhost.DbParameterInst.DbType = System.Data.DbType.AnsiString;
            xhost.DbParameterInst.Size = 128;
            xhost.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xhost.DbParameterInst.SourceColumnNullMapping = false;
            xhost.DbParameterInst.SourceColumn = "HOST";
            xhost.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xhost.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xhost.DbParameterInst);

            VSParameter xport = command.CreateParameter();
            xport.DbParameterInst.ParameterName = "PORT";
            xport.DbParameterInst.DbType = System.Data.DbType.Int32;
            xport.DbParameterInst.Direction = System.Data.ParameterDirection.Input;
            xport.DbParameterInst.SourceColumnNullMapping = false;
            xport.DbParameterInst.SourceColumn = "PORT";
            xport.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xport.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xport.DbParameterInst);

            VSParameter xmlrequest = command.CreateParameter();
            xmlrequest.DbParameterInst.ParameterName = "XMLREQUEST";
            SetDB2TypeAsBinary(xmlrequest);			// for additional lengths of binary data.
            xmlrequest.DbParameterInst.Size = 32768;
            xmlrequest.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xmlrequest.DbParameterInst.SourceColumnNullMapping = false;
            xmlrequest.DbParameterInst.SourceColumn = "XMLREQUEST";
            xmlrequest.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmlrequest.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xmlrequest.DbParameterInst);

            VSParameter xmlreply = command.CreateParameter();
            xmlreply.DbParameterInst.ParameterName = "XMLREPLY";
            SetDB2TypeAsBinary(xmlreply);			// for additional lengths of binary data.
            xmlreply.DbParameterInst.Size = 32768;
            xmlreply.DbParameterInst.Direction =  System.Data.ParameterDirection.Output;
            xmlreply.DbParameterInst.SourceColumnNullMapping = false;
            xmlreply.DbParameterInst.SourceColumn = "XMLREPLY";
            xmlreply.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmlreply.DbParameterInst.Value = null;
                
            command.DbCommandInst.Parameters.Add(xmlreply.DbParameterInst);

            // XMLDATA is an Output here but an Input in the SendClientCommands command, so the
            // same parameter name carries data in opposite directions depending on the procedure.
            VSParameter xmldata = command.CreateParameter();
            xmldata.DbParameterInst.ParameterName = "XMLDATA";
            SetDB2TypeAsBinary(xmldata);			// for additional lengths of binary data.
            xmldata.DbParameterInst.Size = 32768;
            xmldata.DbParameterInst.Direction =  System.Data.ParameterDirection.Output;
            xmldata.DbParameterInst.SourceColumnNullMapping = false;
            xmldata.DbParameterInst.SourceColumn = "XMLDATA";
            xmldata.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmldata.DbParameterInst.Value = null;
                
            command.DbCommandInst.Parameters.Add(xmldata.DbParameterInst);

            // BINDATA is the last parameter added. After HOST (0), PORT (1), XMLREQUEST (2),
            // XMLREPLY (3) and XMLDATA (4), it sits at index 5 of this command's parameter
            // collection.
            VSParameter bindata = command.CreateParameter();
            bindata.DbParameterInst.ParameterName = "BINDATA";
            SetDB2TypeAsBinary(bindata);			// for additional lengths of binary data.
            bindata.DbParameterInst.Size = 32768;
            bindata.DbParameterInst.Direction =  System.Data.ParameterDirection.Output;
            bindata.DbParameterInst.SourceColumnNullMapping = false;
            bindata.DbParameterInst.SourceColumn = "BINDATA";
            bindata.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            bindata.DbParameterInst.Value = null;
                
            command.DbCommandInst.Parameters.Add(bindata.DbParameterInst);

            return command;

        }

        /// <summary>
        /// Builds the call to SYSPROC.DBG_SendClientCommands. It is the only command here whose
        /// XMLDATA and BINDATA are inputs. It adds HOST, PORT, XMLREQUEST, XMLDATA and BINDATA as
        /// inputs, then XMLREPLY as its single output.
        /// </summary>
        protected virtual VSCommand buildSendClientCommandsCommand()
        {
            VSCommand command = conn.CreateCommand("SYSPROC.DBG_SendClientCommands", System.Data.CommandType.StoredProcedure);

            VSParameter xhost = command.CreateParameter();
            xhost.DbParameterInst.ParameterName = "HOST";
            xhost.DbParameterInst.DbType = System.Data.DbType.AnsiString;
            xhost.DbParameterInst.Size = 128;
            xhost.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xhost.DbParameterInst.SourceColumnNullMapping = false;
            xhost.DbParameterInst.SourceColumn = "HOST";
            xhost.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xhost.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xhost.DbParameterInst);

            VSParameter xport = command.CreateParameter();
            xport.DbParameterInst.ParameterName = "PORT";
            xport.DbParameterInst.DbType = System.Data.DbType.Int32;
            xport.DbParameterInst.Direction = System.Data.ParameterDirection.Input;
            xport.DbParameterInst.SourceColumnNullMapping = false;
            xport.DbParameterInst.SourceColumn = "PORT";
            xport.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xport.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xport.DbParameterInst);

            VSParameter xmlrequest = command.CreateParameter();
            xmlrequest.DbParameterInst.ParameterName = "XMLREQUEST";
            SetDB2TypeAsBinary(xmlrequest);			// for additional lengths of binary data.
            xmlrequest.DbParameterInst.Size = 32768;
            xmlrequest.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xmlrequest.DbParameterInst.SourceColumnNullMapping = false;
            xmlrequest.DbParameterInst.SourceColumn = "XMLREQUEST";
            xmlrequest.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmlrequest.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xmlrequest.DbParameterInst);

            // XMLDATA and BINDATA both get the 32768-byte size, which sets the largest payload
            // declared for each of them on this call.
            VSParameter xmldata = command.CreateParameter();
            xmldata.DbParameterInst.ParameterName = "XMLDATA";
            SetDB2TypeAsBinary(xmldata);			// for additional lengths of binary data.
            xmldata.DbParameterInst.Size = 32768;
            xmldata.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xmldata.DbParameterInst.SourceColumnNullMapping = false;
            xmldata.DbParameterInst.SourceColumn = "XMLDATA";
            xmldata.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmldata.DbParameterInst.Value = null;
                
            command.DbCommandInst.Parameters.Add(xmldata.DbParameterInst);

            VSParameter bindata = command.CreateParameter();
            bindata.DbParameterInst.ParameterName = "BINDATA";
            SetDB2TypeAsBinary(bindata);			// for additional lengths of binary data.
            bindata.DbParameterInst.Size = 32768;
            bindata.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            bindata.DbParameterInst.SourceColumnNullMapping = false;
            bindata.DbParameterInst.SourceColumn = "BINDATA";
            bindata.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            bindata.DbParameterInst.Value = null;
                
            command.DbCommandInst.Parameters.Add(bindata.DbParameterInst);
		
		// XMLREPLY is added after all five inputs, so here it sits at index 5, while in the
		// RecvClientReports command it sits at index 3. Code that reads parameters by position
		// must use the right index for each command, whereas lookups by name are not affected.
		VSParameter xmlreply = command.CreateParameter();
		xmlreply.DbParameterInst.ParameterName = "XMLREPLY";
                SetDB2TypeAsBinary(xmlreply);			// for additional lengths of binary data.
		xmlreply.DbParameterInst.Size = 32768;
		xmlreply.DbParameterInst.Direction = System.Data.ParameterDirection.Output;
		xmlreply.DbParameterInst.SourceColumnNullMapping = false;
		xmlreply.DbParameterInst.SourceColumn = "XMLREPLY";
		xmlreply.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
		xmlreply.DbParameterInst.Value = null;

		command.DbCommandInst.Parameters.Add(xmlreply.DbParameterInst);

            return command;

        }

        /// <summary>
        /// Builds the call to SYSPROC.DBG_SendClientRequests. It has the same four parameters as
        /// the InitializeClient command, in the same order: HOST, PORT and XMLREQUEST as inputs,
        /// then XMLREPLY as the output.
        /// </summary>
        protected virtual VSCommand buildSendClientRequestsCommand()
        {
            VSCommand command = conn.CreateCommand("SYSPROC.DBG_SendClientRequests", System.Data.CommandType.StoredProcedure);

            VSParameter xhost = command.CreateParameter();
            xhost.DbParameterInst.ParameterName = "HOST";
            xhost.DbParameterInst.DbType = System.Data.DbType.AnsiString;
            xhost.DbParameterInst.Size = 128;
            xhost.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xhost.DbParameterInst.SourceColumnNullMapping = false;
            xhost.DbParameterInst.SourceColumn = "HOST";
            xhost.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xhost.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xhost.DbParameterInst);

            VSParameter xport = command.CreateParameter();
            xport.DbParameterInst.ParameterName = "PORT";
            xport.DbParameterInst.DbType = System.Data.DbType.Int32;
            xport.DbParameterInst.Direction = System.Data.ParameterDirection.Input;
            xport.DbParameterInst.SourceColumnNullMapping = false;
            xport.DbParameterInst.SourceColumn = "PORT";
            xport.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xport.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xport.DbParameterInst);

            VSParameter xmlrequest = command.CreateParameter();
            xmlrequest.DbParameterInst.ParameterName = "XMLREQUEST";
            SetDB2TypeAsBinary(xmlrequest);			// for additional lengths of binary data.
            xmlrequest.DbParameterInst.Size = 32768;
            xmlrequest.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xmlrequest.DbParameterInst.SourceColumnNullMapping = false;
            xmlrequest.DbParameterInst.SourceColumn = "XMLREQUEST";
            xmlrequest.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmlrequest.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xmlrequest.DbParameterInst);
		
		// The reply is the fourth and last parameter, so after execution it can be read at index 3
		// or by the name XMLREPLY.
		VSParameter xmlreply = command.CreateParameter();
		xmlreply.DbParameterInst.ParameterName = "XMLREPLY";
                SetDB2TypeAsBinary(xmlreply);			// for additional lengths of binary data.
		xmlreply.DbParameterInst.Size = 32768;
		xmlreply.DbParameterInst.Direction =  System.Data.ParameterDirection.Output;
		xmlreply.DbParameterInst.SourceColumnNullMapping = false;
		xmlreply.DbParameterInst.SourceColumn = "XMLREPLY";
		xmlreply.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
		xmlreply.DbParameterInst.Value = null;
                
		command.DbCommandInst.Parameters.Add(xmlreply.DbParameterInst);
	
            return command;

        }
        
        /// <summary>
        /// Builds the call to SYSPROC.DBG_TerminateClient. Its parameters match the
        /// SendClientRequests command: HOST, PORT and XMLREQUEST as inputs, followed by a
        /// 32768-byte XMLREPLY output.
        /// </summary>
        protected virtual VSCommand buildTerminateClientCommand()
        {
            VSCommand command = conn.CreateCommand("SYSPROC.DBG_TerminateClient", System.Data.CommandType.StoredProcedure);

            VSParameter xhost = command.CreateParameter();
            xhost.DbParameterInst.ParameterName = "HOST";
            xhost.DbParameterInst.DbType = System.Data.DbType.AnsiString;
            xhost.DbParameterInst.Size = 128;
            xhost.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xhost.DbParameterInst.SourceColumnNullMapping = false;
            xhost.DbParameterInst.SourceColumn = "HOST";
            xhost.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xhost.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xhost.DbParameterInst);

            VSParameter xport = command.CreateParameter();
            xport.DbParameterInst.ParameterName = "PORT";
            xport.DbParameterInst.DbType = System.Data.DbType.Int32;
            xport.DbParameterInst.Direction = System.Data.ParameterDirection.Input;
            xport.DbParameterInst.SourceColumnNullMapping = false;
            xport.DbParameterInst.SourceColumn = "PORT";
            xport.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xport.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xport.DbParameterInst);

            VSParameter xmlrequest = command.CreateParameter();
            xmlrequest.DbParameterInst.ParameterName = "XMLREQUEST";
            SetDB2TypeAsBinary(xmlrequest);			// for additional lengths of binary data.
            xmlrequest.DbParameterInst.Size = 32768;
            xmlrequest.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xmlrequest.DbParameterInst.SourceColumnNullMapping = false;
            xmlrequest.DbParameterInst.SourceColumn = "XMLREQUEST";
            xmlrequest.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmlrequest.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xmlrequest.DbParameterInst);

		VSParameter xmlreply = command.CreateParameter();
		xmlreply.DbParameterInst.ParameterName = "XMLREPLY";
                SetDB2TypeAsBinary(xmlreply);			// for additional lengths of binary data.
		xmlreply.DbParameterInst.Size = 32768;
		xmlreply.DbParameterInst.Direction =  System.Data.ParameterDirection.Output;
		xmlreply.DbParameterInst.SourceColumnNullMapping = false;
		xmlreply.DbParameterInst.SourceColumn = "XMLREPLY";
		xmlreply.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
		xmlreply.DbParameterInst.Value = null;
                
		command.DbCommandInst.Parameters.Add(xmlreply.DbParameterInst);

            return command;

        }

        /// <summary>
        /// Builds the call to SYSPROC.DBG_EndSessionManager. It takes only HOST and PORT and
        /// declares XMLREPLY as its output, with no request payload among its parameters.
        /// </summary>
        protected virtual VSCommand buildEndSessionManagerCommand()
        {
            VSCommand command = conn.CreateCommand("SYSPROC.DBG_EndSessionManager", System.Data.CommandType.StoredProcedure);

            VSParameter xhost = command.CreateParameter();
            xhost.DbParameterInst.ParameterName = "HOST";
            xhost.DbParameterInst.DbType = System.Data.DbType.AnsiString;
            xhost.DbParameterInst.Size = 128;
            xhost.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xhost.DbParameterInst.SourceColumnNullMapping = false;
            xhost.DbParameterInst.SourceColumn = "HOST";
            xhost.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xhost.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xhost.DbParameterInst);

            VSParameter xport = command.CreateParameter();
            xport.DbParameterInst.ParameterName = "PORT";
            xport.DbParameterInst.DbType = System.Data.DbType.Int32;
            xport.DbParameterInst.Direction = System.Data.ParameterDirection.Input;
            xport.DbParameterInst.SourceColumnNullMapping = false;
            xport.DbParameterInst.SourceColumn = "PORT";
            xport.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xport.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xport.DbParameterInst);

            // No Size is assigned to this XMLREPLY, so it keeps whatever Size the created
            // parameter already had.
            VSParameter xmlreply = command.CreateParameter();
            xmlreply.DbParameterInst.ParameterName = "XMLREPLY";
            SetDB2TypeAsBinary(xmlreply);			// for additional lengths of binary data.
            xmlreply.DbParameterInst.Direction =  System.Data.ParameterDirection.Output;
            xmlreply.DbParameterInst.SourceColumnNullMapping = false;
            xmlreply.DbParameterInst.SourceColumn = "XMLREPLY";
            xmlreply.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmlreply.DbParameterInst.Value = null;
                
            command.DbCommandInst.Parameters.Add(xmlreply.DbParameterInst);

            return command;

        }

        /// <summary>
        /// Builds the call to SYSPROC.DBG_LookupSessionManager, the only command here with no
        /// inputs. HOST and PORT are both outputs, so after execution the caller reads the host
        /// string and the port number back from these parameters instead of supplying them.
        /// </summary>
        protected virtual VSCommand buildLookupSessionManagerCommand()
        {
            VSCommand command = conn.CreateCommand("SYSPROC.DBG_LookupSessionManager", System.Data.CommandType.StoredProcedure);

            VSParameter xhost = command.CreateParameter();
            xhost.DbParameterInst.ParameterName = "HOST";
            xhost.DbParameterInst.DbType = System.Data.DbType.AnsiString;
            xhost.DbParameterInst.Size = 128;
            // For this output HOST, the 128 Size is the buffer for the string the procedure
            // returns.
            xhost.DbParameterInst.Direction =  System.Data.ParameterDirection.Output;
            xhost.DbParameterInst.SourceColumnNullMapping = false;
            xhost.DbParameterInst.SourceColumn = "HOST";
            xhost.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xhost.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xhost.DbParameterInst);

            VSParameter xport = command.CreateParameter();
            xport.DbParameterInst.ParameterName = "PORT";
            xport.DbParameterInst.DbType = System.Data.DbType.Int32;
            // PORT as an Output means its null Value is replaced by the returned integer once the
            // command has run.
            xport.DbParameterInst.Direction = System.Data.ParameterDirection.Output;
            xport.DbParameterInst.SourceColumnNullMapping = false;
            xport.DbParameterInst.SourceColumn = "PORT";
            xport.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xport.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xport.DbParameterInst);

            return command;

        }

        /// <summary>
        /// Builds the call to SYSPROC.DBG_PingSessionManager, with the same layout as
        /// EndSessionManager: HOST and PORT inputs, then one XMLREPLY output.
        /// </summary>
        protected virtual VSCommand buildPingSessionManagerCommand()
        {
            VSCommand command = conn.CreateCommand("SYSPROC.DBG_PingSessionManager", System.Data.CommandType.StoredProcedure);

            VSParameter xhost = command.CreateParameter();
            xhost.DbParameterInst.ParameterName = "HOST";
            xhost.DbParameterInst.DbType = System.Data.DbType.AnsiString;
            xhost.DbParameterInst.Size = 128;
            xhost.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xhost.DbParameterInst.SourceColumnNullMapping = false;
            xhost.DbParameterInst.SourceColumn = "HOST";
            xhost.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xhost.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xhost.DbParameterInst);

            VSParameter xport = command.CreateParameter();
            xport.DbParameterInst.ParameterName = "PORT";
            xport.DbParameterInst.DbType = System.Data.DbType.Int32;
            xport.DbParameterInst.Direction = System.Data.ParameterDirection.Input;
            xport.DbParameterInst.SourceColumnNullMapping = false;
            xport.DbParameterInst.SourceColumn = "PORT";
            xport.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xport.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xport.DbParameterInst);

            VSParameter xmlreply = command.CreateParameter();
            xmlreply.DbParameterInst.ParameterName = "XMLREPLY";
            SetDB2TypeAsBinary(xmlreply);			// for additional lengths of binary data.
            xmlreply.DbParameterInst.Direction =  System.Data.ParameterDirection.Output;
            xmlreply.DbParameterInst.SourceColumnNullMapping = false;
            xmlreply.DbParameterInst.SourceColumn = "XMLREPLY";
            xmlreply.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmlreply.DbParameterInst.Value = null;
                
            command.DbCommandInst.Parameters.Add(xmlreply.DbParameterInst);

            return command;

        }

        /// <summary>
        /// Builds the call to SYSPROC.DBG_RunSessionManager, the only command without a HOST
        /// parameter. It takes PORT and IDLETIMEOUT as integer inputs and declares XMLREPLY as its
        /// output.
        /// </summary>
        protected virtual VSCommand buildRunSessionManagerCommand()
        {
            VSCommand command = conn.CreateCommand("SYSPROC.DBG_RunSessionManager", System.Data.CommandType.StoredProcedure);

            VSParameter xport = command.CreateParameter();
            xport.DbParameterInst.ParameterName = "PORT";
            xport.DbParameterInst.DbType = System.Data.DbType.Int32;
            xport.DbParameterInst.Direction =  System.Data.ParameterDirection.Input;
            xport.DbParameterInst.SourceColumnNullMapping = false;
            xport.DbParameterInst.SourceColumn = "PORT";
            xport.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xport.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xport.DbParameterInst);

            // IDLETIMEOUT is a second 32-bit integer input, added after PORT. By position PORT is
            // index 0, IDLETIMEOUT is index 1 and XMLREPLY is index 2.
            VSParameter xidletimeout = command.CreateParameter();
            xidletimeout.DbParameterInst.ParameterName = "IDLETIMEOUT";
            xidletimeout.DbParameterInst.DbType = System.Data.DbType.Int32;
            xidletimeout.DbParameterInst.Direction = System.Data.ParameterDirection.Input;
            xidletimeout.DbParameterInst.SourceColumnNullMapping = false;
            xidletimeout.DbParameterInst.SourceColumn = "IDLETIMEOUT";
            xidletimeout.DbParameterInst.Value = null;
               
            command.DbCommandInst.Parameters.Add(xidletimeout.DbParameterInst);

            // As in EndSessionManager and PingSessionManager, this XMLREPLY is typed as binary and
            // given no explicit Size.
            VSParameter xmlreply = command.CreateParameter();
            xmlreply.DbParameterInst.ParameterName = "XMLREPLY";
            SetDB2TypeAsBinary(xmlreply);			// for additional lengths of binary data.
            xmlreply.DbParameterInst.Direction =  System.Data.ParameterDirection.Output;
            xmlreply.DbParameterInst.SourceColumnNullMapping = false;
            xmlreply.DbParameterInst.SourceColumn = "XMLREPLY";
            xmlreply.DbParameterInst.SourceVersion = System.Data.DataRowVersion.Current;
            xmlreply.DbParameterInst.Value = null;
                
            command.DbCommandInst.Parameters.Add(xmlreply.DbParameterInst);

            return command;

        }

        /// <summary>
        /// Returns the cached InitializeClient command and builds it only on the first call. Every
        /// later call gets the same VSCommand instance, so parameter values set by one user of the
        /// command are still there for the next.
        /// </summary>
        public override VSCommand GetInitializeClientCommand()
        {
            // A null field is the only sign that the command has not been built yet. Because the
            // build methods are virtual, the command built by a subclass override is the one that
            // gets cached.
            if (this.initializeClientCommand == null)
                this.initializeClientCommand = this.buildInitializeClientCommand();
            return this.initializeClientCommand;
        }

        

        /// <summary>
        /// Same lazy build and cache as GetInitializeClientCommand, for the RecvClientReports
        /// command with its three outputs.
        /// </summary>
        public override VSCommand GetRecvClientReportsCommand()
        {
            if (this.recvClientReportsCommand == null)
                this.recvClientReportsCommand = this.buildRecvClientReportsCommand();
            return this.recvClientReportsCommand;
        }

        /// <summary>
        /// Lazily builds and caches the SendClientCommands command. Its XMLDATA and BINDATA values
        /// must be filled in by the caller before each execution.
        /// </summary>
        public override VSCommand GetSendClientCommandsCommand()
        {
            if (this.sendClientCommandsCommand == null)
                this.sendClientCommandsCommand = this.buildSendClientCommandsCommand();
            return this.sendClientCommandsCommand;
        }

        /// <summary>
        /// Lazily builds and caches the SendClientRequests command and returns the same instance on
        /// each later call.
        /// </summary>
        public override VSCommand GetSendClientRequestsCommand()
        {
            if (this.sendClientRequestsCommand == null)
                this.sendClientRequestsCommand = this.buildSendClientRequestsCommand();
            return this.sendClientRequestsCommand;
        }

        /// <summary>
        /// Lazily builds and caches the TerminateClient command. As with the other Get methods, the
        /// cached command stays in its field for the builder's lifetime.
        /// </summary>
        public override VSCommand GetTerminateClientCommand()
        {
            if (this.terminateClientCommand == null)
                this.terminateClientCommand = this.buildTerminateClientCommand();
            return this.terminateClientCommand;
        }

        /// <summary>
        /// Lazily builds and caches the EndSessionManager command, which needs only HOST and PORT
        /// set before it runs.
        /// </summary>
        public override VSCommand GetEndSessionManagerCommand()
        {
            if (this.endSessionManagerCommand == null)
                this.endSessionManagerCommand = this.buildEndSessionManagerCommand();
            return this.endSessionManagerCommand;
        }

        /// <summary>
        /// Lazily builds and caches the LookupSessionManager command. It needs no input values, and
        /// its HOST and PORT are read after execution.
        /// </summary>
        public override VSCommand GetLookupSessionManagerCommand()
        {
            if (this.lookupSessionManagerCommand == null)
                this.lookupSessionManagerCommand = this.buildLookupSessionManagerCommand();
            return this.lookupSessionManagerCommand;
        }

        /// <summary>
        /// Lazily builds and caches the PingSessionManager command, built once and then reused for
        /// each call.
        /// </summary>
        public override VSCommand GetPingSessionManagerCommand()
        {
            if (this.pingSessionManagerCommand == null)
                this.pingSessionManagerCommand = this.buildPingSessionManagerCommand();
            return this.pingSessionManagerCommand;
        }

        /// <summary>
        /// Lazily builds and caches the RunSessionManager command. The caller sets PORT and
        /// IDLETIMEOUT on the returned instance before executing it.
        /// </summary>
        public override VSCommand GetRunSessionManagerCommand()
        {
            if (this.runSessionManagerCommand == null)
                this.runSessionManagerCommand = this.buildRunSessionManagerCommand();
            return this.runSessionManagerCommand;
        }
    }
}
