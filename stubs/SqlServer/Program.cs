// Stand-in for SQL Server (which can't be had here): listens on 127.0.0.1 and speaks the part of
// TDS 7.4 that Mono's System.Data.SqlClient uses, handing every statement to PostgreSQL through
// Npgsql. The login's user, password and database open the PostgreSQL connection.
// Usage: SqlServer [port, 1433] [PostgreSQL host, 127.0.0.1]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;
using Npgsql;
using NpgsqlTypes;

namespace IxriDor.Stubs
{
    public class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? Int32.Parse(args[0]) : 1433;
            string pgHost = args.Length > 1 ? args[1] : "127.0.0.1";
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", PostgreSQL on " + pgHost);
            while (true)
            {
                Session session = new Session(listener.AcceptTcpClient().GetStream(), pgHost);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>
    /// One parameter of an RPC: its name as the client sent it, whether it is an output parameter,
    /// and its value (null for NULL).
    /// </summary>
    public class Param
    {
        public string Name;
        public bool Output;
        public object Value;
    }

    /// <summary>
    /// One result set read from PostgreSQL.
    /// </summary>
    public class Result
    {
        public string[] Names;
        public Type[] Types;
        public List<object[]> Rows = new List<object[]>();
    }

    public class Session
    {
        const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        const int PacketSize = 4096;
        Stream net;
        string pgHost;
        NpgsqlConnection pg;
        MemoryStream buffer = new MemoryStream();
        BinaryWriter w;
        byte[] m;
        int p;

        public Session(Stream net, string pgHost)
        {
            this.net = net;
            this.pgHost = pgHost;
            w = new BinaryWriter(buffer);
        }

        public void Run()
        {
            try
            {
                byte type;
                while ((m = ReadMessage(out type)) != null)
                {
                    p = 0;
                    try
                    {
                        if (type == 0x12) Prelogin();
                        else if (type == 0x10) Login();
                        else if (type == 0x01) Batch();
                        else if (type == 0x03) Rpc();
                        else if (type == 0x06) DoneToken(Done, 0x20, 0);
                        else throw new NotSupportedException("TDS message type " + type + " is not supported");
                    }
                    catch (Exception ex)
                    {
                        Error(ex.Message);
                        DoneToken(type == 0x03 ? DoneProc : Done, 0x02, 0);
                    }
                    Send();
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                net.Close();
                if (pg != null) pg.Dispose();
            }
        }

        /// <summary>
        /// Reads the packets of one message up to the one marked end of message; null when the
        /// client has gone.
        /// </summary>
        byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFull(header)) return null;
                type = header[0];
                byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFull(data)) return null;
                message.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        bool ReadFull(byte[] data)
        {
            int read = 0;
            while (read < data.Length)
            {
                int n = net.Read(data, read, data.Length - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        /// <summary>
        /// Sends the tokens written so far as one tabular result, split into packets.
        /// </summary>
        void Send()
        {
            byte[] data = buffer.ToArray();
            int sent = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(PacketSize - 8, data.Length - sent);
                bool last = sent + n == data.Length;
                byte[] header = { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 };
                net.Write(header, 0, 8);
                net.Write(data, sent, n);
                sent += n;
            }
            while (sent < data.Length);
            net.Flush();
            buffer.SetLength(0);
        }

        void Prelogin()
        {
            // VERSION (15.0) and ENCRYPTION: not supported, so the login goes in the clear.
            w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 15, 0, 0, 0, 0, 0, 2 });
        }

        void Login()
        {
            string user = LoginString(40);
            string database = LoginString(68);
            // The protocol scrambles the password: each byte's halves swapped, then XOR 0xA5.
            byte[] scrambled = Encoding.Unicode.GetBytes(LoginString(44));
            for (int i = 0; i < scrambled.Length; i++)
            {
                int b = scrambled[i] ^ 0xA5;
                scrambled[i] = (byte)((b << 4 | b >> 4) & 0xFF);
            }
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
            builder.Host = pgHost;
            builder.Username = user;
            builder.Password = Encoding.Unicode.GetString(scrambled);
            builder.Database = database;
            pg = new NpgsqlConnection(builder.ConnectionString);
            pg.Open();
            EnvChange(1, database);
            w.Write((byte)0xE3);
            w.Write((short)8);
            w.Write((byte)7);
            w.Write((byte)5);
            w.Write(Collation);
            w.Write((byte)0);
            string program = "IxriDor SQL Server stand-in";
            w.Write((byte)0xAD);
            w.Write((short)(10 + program.Length * 2));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0, 0, 4 });
            BVarchar(program);
            w.Write(new byte[] { 15, 0, 0, 0 });
            // The packet size is fixed at 4096 whatever the login asks for, whereas SQL Server
            // answers with the size the client requested in its login.
            EnvChange(4, PacketSize.ToString());
            DoneToken(Done, 0, 0);
        }

        string LoginString(int at)
        {
            int offset = BitConverter.ToUInt16(m, at);
            int length = BitConverter.ToUInt16(m, at + 2);
            return Encoding.Unicode.GetString(m, offset, length * 2);
        }

        void Batch()
        {
            int headers = BitConverter.ToInt32(m, 0);
            string sql = Encoding.Unicode.GetString(m, headers, m.Length - headers);
            int affected;
            List<Result> results = Execute(sql, new List<Param>(), out affected);
            foreach (Result result in results)
                WriteResult(result, Done);
            // One DONE token ends the whole batch and carries the reader's affected count for all
            // of its statements, whereas SQL Server ends each statement of a batch with its own
            // DONE.
            DoneToken(Done, affected >= 0 ? 0x10 : 0, affected);
        }

        /// <summary>
        /// sp_executesql runs @stmt with the other parameters; any other name is a PostgreSQL
        /// function, called with named arguments.
        /// </summary>
        void Rpc()
        {
            p = BitConverter.ToInt32(m, 0);
            int nameLength = UShort();
            string proc = "sp_executesql";
            if (nameLength == 0xFFFF)
                p += 2;
            else
            {
                proc = Encoding.Unicode.GetString(m, p, nameLength * 2);
                p += nameLength * 2;
            }
            p += 2;
            List<Param> ps = new List<Param>();
            while (p < m.Length)
                ps.Add(ReadParam());
            int affected;
            int status = 0;
            List<Result> results;
            if (proc.ToLowerInvariant() == "sp_executesql")
                results = Execute((string)ps[0].Value, ps.GetRange(2, ps.Count - 2), out affected);
            else
            {
                List<string> args = new List<string>();
                foreach (Param param in ps)
                    args.Add(param.Name.TrimStart('@') + " => " + param.Name);
                results = Execute("select * from " + proc + "(" + String.Join(", ", args) + ")", ps, out affected);
                if (ps.Exists(x => x.Output))
                {
                    ReturnValues(ps, results[0]);
                    results.Clear();
                }
                else if (results.Count == 1 && results[0].Rows.Count == 1 && results[0].Names.Length == 1
                    && results[0].Names[0] == proc.ToLowerInvariant() && results[0].Rows[0][0] is int)
                {
                    // The return status stays 0 unless the function yields a single int cell in a
                    // column named after the function, which is how PostgreSQL names a scalar
                    // function's result. SQL Server sends the value of the procedure's RETURN
                    // instead.
                    status = (int)results[0].Rows[0][0];
                    results.Clear();
                }
            }
            foreach (Result result in results)
                WriteResult(result, DoneInProc);
            w.Write((byte)0x79);
            w.Write(status);
            DoneToken(DoneProc, 0, 0);
        }

        /// <summary>
        /// Output parameters take the columns of the same name in the function's first row.
        /// </summary>
        void ReturnValues(List<Param> ps, Result result)
        {
            for (int i = 0; i < ps.Count; i++)
            {
                int column = Array.FindIndex(result.Names, x => x == ps[i].Name.TrimStart('@').ToLowerInvariant());
                if (!ps[i].Output || column < 0 || result.Rows.Count == 0) continue;
                w.Write((byte)0xAC);
                w.Write((short)i);
                BVarchar(ps[i].Name);
                w.Write((byte)1);
                w.Write(0);
                w.Write((short)1);
                TypeInfo(result.Types[column], Scale(result, column));
                Value(result.Types[column], Scale(result, column), result.Rows[0][column]);
            }
        }

        List<Result> Execute(string sql, List<Param> ps, out int affected)
        {
            List<Result> results = new List<Result>();
            using (NpgsqlCommand command = new NpgsqlCommand(sql, pg))
            {
                foreach (Param param in ps)
                {
                    if (param.Value is byte[])
                        command.Parameters.Add(new NpgsqlParameter(param.Name, param.Value));
                    else
                    {
                        // Untyped text: PostgreSQL takes the type from where the value is used.
                        NpgsqlParameter parameter = new NpgsqlParameter(param.Name, NpgsqlDbType.Unknown);
                        parameter.Value = param.Value == null ? (object)DBNull.Value : Convert.ToString(param.Value, CultureInfo.InvariantCulture);
                        command.Parameters.Add(parameter);
                    }
                }
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount == 0) continue;
                        Result result = new Result();
                        result.Names = new string[reader.FieldCount];
                        result.Types = new Type[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            result.Names[i] = reader.GetName(i);
                            result.Types[i] = reader.GetFieldType(i) == typeof(DateOnly) ? typeof(DateTime) : reader.GetFieldType(i);
                        }
                        while (reader.Read())
                        {
                            object[] row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            for (int i = 0; i < row.Length; i++)
                                if (row[i] is DateOnly) row[i] = ((DateOnly)row[i]).ToDateTime(TimeOnly.MinValue);
                            result.Rows.Add(row);
                        }
                        results.Add(result);
                    }
                    while (reader.NextResult());
                    affected = reader.RecordsAffected;
                }
            }
            return results;
        }

        Param ReadParam()
        {
            Param param = new Param();
            param.Name = Encoding.Unicode.GetString(m, p + 1, m[p] * 2);
            p += 1 + m[p] * 2;
            param.Output = (m[p++] & 0x01) != 0;
            byte type = m[p++];
            int length;
            if (type == 0x26)
            {
                p++;
                length = m[p++];
                param.Value = length == 1 ? m[p] : length == 2 ? BitConverter.ToInt16(m, p) : length == 4 ? BitConverter.ToInt32(m, p) : length == 8 ? (object)BitConverter.ToInt64(m, p) : null;
            }
            else if (type == 0xA7 || type == 0xE7 || type == 0xA5)
            {
                p += type == 0xA5 ? 2 : 7;
                length = UShort();
                if (length != 0xFFFF) param.Value = Bytes(type, length);
                else length = 0;
            }
            else if (type == 0x22 || type == 0x23 || type == 0x63)
            {
                p += type == 0x22 ? 4 : 9;
                length = BitConverter.ToInt32(m, p);
                p += 4;
                if (length != -1) param.Value = Bytes(type, length);
                else length = 0;
            }
            else
                throw new NotSupportedException("parameter type " + type + " is not supported");
            p += length;
            return param;
        }

        object Bytes(byte type, int length)
        {
            if (type == 0xE7 || type == 0x63) return Encoding.Unicode.GetString(m, p, length);
            // Varchar values are always decoded as Latin-1 here, whereas SQL Server uses the code
            // page of the collation sent with the parameter, which ReadParam skips.
            if (type == 0xA7 || type == 0x23) return Encoding.Latin1.GetString(m, p, length);
            byte[] data = new byte[length];
            Array.Copy(m, p, data, 0, length);
            return data;
        }

        int UShort()
        {
            p += 2;
            return BitConverter.ToUInt16(m, p - 2);
        }

        void WriteResult(Result result, byte done)
        {
            w.Write((byte)0x81);
            w.Write((short)result.Names.Length);
            for (int i = 0; i < result.Names.Length; i++)
            {
                w.Write(0);
                w.Write((short)1);
                TypeInfo(result.Types[i], Scale(result, i));
                BVarchar(result.Names[i]);
            }
            foreach (object[] row in result.Rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                    Value(result.Types[i], Scale(result, i), row[i]);
            }
            DoneToken(done, 0x11, result.Rows.Count);
        }

        /// <summary>
        /// The numeric scale of a column: the largest scale among its values.
        /// </summary>
        static int Scale(Result result, int column)
        {
            int scale = 0;
            // Unlike SQL Server, which reports a decimal column's declared precision and scale,
            // the scale here comes from the data, so a column with no rows or only whole values
            // gets scale 0. TypeInfo always gives precision 38.
            if (result.Types[column] != typeof(decimal)) return scale;
            foreach (object[] row in result.Rows)
                if (row[column] is decimal) scale = Math.Max(scale, ((decimal)row[column]).Scale);
            return scale;
        }

        void TypeInfo(Type type, int scale)
        {
            if (type == typeof(short) || type == typeof(int) || type == typeof(long))
                w.Write(new byte[] { 0x26, (byte)(type == typeof(short) ? 2 : type == typeof(int) ? 4 : 8) });
            else if (type == typeof(bool)) w.Write(new byte[] { 0x68, 1 });
            else if (type == typeof(double) || type == typeof(float)) w.Write(new byte[] { 0x6D, 8 });
            else if (type == typeof(decimal)) w.Write(new byte[] { 0x6A, 17, 38, (byte)scale });
            else if (type == typeof(DateTime)) w.Write(new byte[] { 0x6F, 8 });
            else if (type == typeof(byte[])) w.Write(new byte[] { 0xA5, 0xFF, 0xFF });
            else
            {
                w.Write(new byte[] { 0xE7, 0xFF, 0xFF });
                w.Write(Collation);
            }
        }

        void Value(Type type, int scale, object value)
        {
            bool isNull = value == null || value is DBNull;
            if (type == typeof(short) || type == typeof(int) || type == typeof(long))
            {
                w.Write((byte)(isNull ? 0 : type == typeof(short) ? 2 : type == typeof(int) ? 4 : 8));
                if (isNull) return;
                if (type == typeof(short)) w.Write((short)value);
                else if (type == typeof(int)) w.Write((int)value);
                else w.Write((long)value);
            }
            else if (type == typeof(bool))
            {
                w.Write((byte)(isNull ? 0 : 1));
                if (!isNull) w.Write((bool)value);
            }
            else if (type == typeof(double) || type == typeof(float))
            {
                w.Write((byte)(isNull ? 0 : 8));
                if (!isNull) w.Write(Convert.ToDouble(value));
            }
            else if (type == typeof(decimal))
            {
                w.Write((byte)(isNull ? 0 : 17));
                if (isNull) return;
                decimal d = (decimal)value;
                w.Write((byte)(d < 0 ? 0 : 1));
                byte[] digits = BigInteger.Parse(Math.Abs(d).ToString("F" + scale, CultureInfo.InvariantCulture).Replace(".", "")).ToByteArray();
                Array.Resize(ref digits, 16);
                w.Write(digits);
            }
            else if (type == typeof(DateTime))
            {
                w.Write((byte)(isNull ? 0 : 8));
                if (isNull) return;
                DateTime date = (DateTime)value;
                w.Write((date.Date - new DateTime(1900, 1, 1)).Days);
                w.Write((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
            }
            else
            {
                // PLP: the total length, one chunk, then a zero-length chunk.
                if (isNull)
                {
                    w.Write(UInt64.MaxValue);
                    return;
                }
                byte[] data = value is byte[] ? (byte[])value : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                w.Write((long)data.Length);
                if (data.Length > 0)
                {
                    w.Write(data.Length);
                    w.Write(data);
                }
                w.Write(0);
            }
        }

        void BVarchar(string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        void EnvChange(byte type, string value)
        {
            w.Write((byte)0xE3);
            w.Write((short)(3 + value.Length * 2));
            w.Write(type);
            BVarchar(value);
            w.Write((byte)0);
        }

        void DoneToken(byte token, int status, long count)
        {
            w.Write(token);
            w.Write((short)status);
            w.Write((short)0);
            w.Write(count);
        }

        void Error(string message)
        {
            w.Write((byte)0xAA);
            w.Write((short)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + 1 + 4));
            // Every failure goes out with the same fixed number, state and severity and with empty
            // server and procedure names, whereas SQL Server reports the number and severity of
            // the actual error.
            w.Write(50000);
            w.Write((byte)1);
            w.Write((byte)16);
            w.Write((short)message.Length);
            w.Write(Encoding.Unicode.GetBytes(message));
            w.Write((byte)0);
            w.Write((byte)0);
            w.Write(0);
        }
    }
}
