/*
 * Wraps ADO.NET access to one SQL Server database whose connection string comes from the DB_ConnQt
 * app setting. Each data method other than getConnection opens its own connection, runs one query,
 * command or stored procedure, and closes the connection in a finally block. The
 * PreExecutePorcedure methods turn SP_Parameter arrays into SqlParameter arrays and hand them to
 * the matching ExecutePorcedure or ExecuteReturnValuePorcedure method. Every catch rethrows a
 * plain Exception that carries only the original message.
 */
using System;
using System.Data.SqlClient;
using System.Web.Security;
using System.Data;
using System.Configuration;

namespace IxriDor
{
    public class Dboper
    {
        /// <summary>
        /// Read once, when the class is first used; later changes to the setting are not picked up
        /// by this field.
        /// </summary>
        static private string connectionString = ConfigurationSettings.AppSettings["DB_ConnQt"];
        public static string GetLcServiceUrl()
        {
            // If the LCServiceUrl key is missing, the ToString call throws NullReferenceException.
            return ConfigurationSettings.AppSettings["LCServiceUrl"].ToString();
        }
        public static string GetYDServiceUrl()
        {
            // Same rule applies to the YDServiceUrl key.
            return  ConfigurationSettings.AppSettings["YDServiceUrl"].ToString();
        }
        public Dboper()
        {
        }


        /// <summary>
        /// 获取数据库连接
        /// </summary>
        public static SqlConnection getConnection()
        {
            try
            {
                // The connection is returned unopened; the caller opens it and must close or
                // dispose it.
                SqlConnection connection = new SqlConnection(connectionString);
                return connection;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取相应数据到DataTable
        /// </summary>
        /// <param name="queryString"> 数据库操作字符串 </param>
        /// <param name="dt">返回的数据结果表</param>
        public static void GetDataTable(string queryString, ref DataTable dt)
        {
            // Rows are added to the table the caller passes in, alongside any rows it already
            // holds. The same DataTable instance is filled, so ref does not replace it.
            SqlConnection cn = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(queryString, cn);
            SqlDataAdapter dataAdapter = new SqlDataAdapter();
            dataAdapter.SelectCommand = command;
            try
            {
                // Because the connection is opened here, Fill leaves it open, and the finally
                // block closes it on success and on failure alike.
                cn.Open();
                dataAdapter.Fill(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                cn.Close();
            }
        }
        /// <summary>
        /// 通过DataSet返回查询结果集合
        /// </summary>
        /// <param name="queryString">传入的查询字符串</param>
        /// <returns>包含查询结果的DataSet</returns>
        public static DataSet execQuery(string queryString)
        {
            // Each result set of the query becomes one table in the DataSet, in order, so callers
            // such as Business read the first one as Tables[0].
            DataSet dataset = new DataSet();
            SqlConnection cn = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(queryString, cn);
            SqlDataAdapter dataAdapter = new SqlDataAdapter();
            dataAdapter.SelectCommand = command;
            try
            {
                cn.Open();
                dataAdapter.Fill(dataset);
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception, so a catch for SqlException will not match.
                throw new Exception(ex.Message);
            }
            finally
            {
                cn.Close();
            }
            return dataset;
        }
        /// <summary>
        /// 在连接上无返回结果的Sql语句(图像)
        /// </summary>
        /// <param name="queryString">传入的查询字符串</param>
        public static void NonQueryOperationImage(string queryString, byte[] imgbin)
        {
            SqlConnection cn = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(queryString, cn);
            // The query text must refer to @img_data. The byte array is bound there as an image
            // value instead of being written into the text.
            SqlParameter parameter = new SqlParameter("@img_data", SqlDbType.Image);
            parameter.Value = imgbin;
            command.Parameters.Add(parameter);
            try
            {
                cn.Open();
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                cn.Close();
            }
        }
        /// <summary>
        /// 在连接上无返回结果的Sql语句
        /// </summary>
        /// <param name="queryString">传入的查询字符串</param>
        public static void NonQueryOperation(string queryString)
        {
            // Runs any statement without reading results; the affected-row count from
            // ExecuteNonQuery is discarded.
            SqlConnection cn = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(queryString, cn);
            try
            {
                cn.Open();
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                cn.Close();
            }
        }


        /// <summary>
        /// 在连接上执行数据库的存储过程
        /// </summary>
        /// <param name="collection">代表参数的数据集</param>
        /// <param name="procName">存储过程名</param>
        public static void ExecutePorcedure(string procName, SqlParameter[] collection)
        {
            // Runs a procedure without reading rows, output values or its return value; each
            // parameter keeps whatever direction the caller set.
            SqlConnection cn = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(procName, cn);
            command.CommandType = CommandType.StoredProcedure;
            try
            {
                cn.Open();
                for (int i = 0; i < collection.Length; i++)
                    command.Parameters.Add(collection[i]);
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                // Clearing detaches the caller's SqlParameter objects. One SqlParameter cannot sit
                // in two parameter collections, so without this they could not be reused in
                // another command.
                command.Parameters.Clear();
                cn.Close();
            }
        }
        /// <summary>
        /// 在连接上执行数据库的存储过程
        /// </summary>
        /// <param name="spp">存储过程参数</param>
        /// <param name="procName">存储过程名</param>
        public static void PreExecutePorcedure(string procName, SP_Parameter[] spp)
        {
            // Builds one SqlParameter per SP_Parameter, in the same order, copying name, type,
            // size and value.
            SqlParameter[] parameter = new SqlParameter[spp.Length];
            for (int i = 0; i < parameter.Length; i++)
            {
                // A Size of 0 builds the parameter without a length, so ADO.NET infers it from the
                // value. Any other Size fixes the length, such as 30 for a VarChar(30).
                if (spp[i].Size == 0) parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType);
                else parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType, spp[i].Size);
                parameter[i].Value = spp[i].Value;
            }
            ExecutePorcedure(procName, parameter);
        }
        /// <summary>
        /// 在连接上执行数据库的存储过程给出返回值
        /// </summary>
        /// <param name="spp">存储过程参数</param>
        /// <param name="procName">存储过程名</param>
        public static int PreExecutePorcedureWithReturnValue(string procName, SP_Parameter[] spp)
        {
            SqlParameter[] parameter = new SqlParameter[spp.Length];
            for (int i = 0; i < parameter.Length; i++)
            {
                if (spp[i].Size == 0)
                    parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType);
                else parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType, spp[i].Size);
                parameter[i].Value = spp[i].Value;
            }
            // The integer the procedure returns with RETURN is handed back unchanged.
            return ExecuteReturnValuePorcedure(procName, parameter);
        }
        /// <summary>
        /// 在连接上执行数据库的存储过程给出返回值
        /// </summary>
        /// <param name="spp">存储过程参数</param>
        /// <param name="procName">存储过程名</param>
        /// 返回索引为index的参数的值
        public static string PreExecutePorcedureWithReturnValue(string procName, SP_Parameter[] spp, int index)
        {
            SqlParameter[] parameter = new SqlParameter[spp.Length];
            for (int i = 0; i < parameter.Length; i++)
            {
                // Only the parameter at index is made InputOutput, so the procedure's output for
                // it is written back into that SqlParameter. For example, index 2 reads back the
                // third SP_Parameter.
                if (i == index)
                {
                    if (spp[i].Size == 0) parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType);
                    else parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType, spp[i].Size);
                    parameter[i].Direction = ParameterDirection.InputOutput;
                    parameter[i].Value = spp[i].Value;
                }
                else
                {
                    if (spp[i].Size == 0) parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType);
                    else parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType, spp[i].Size);
                    parameter[i].Value = spp[i].Value;
                }
            }
            // The procedure's return value is ignored here; only the output parameter matters.
            ExecuteReturnValuePorcedure(procName, parameter);
            // Clearing the command's parameters does not reset their values, so this still reads
            // the output. A NULL output becomes an empty string. An index outside the array throws
            // only after the procedure has already run.
            return (parameter[index].Value).ToString();
        }
        /// <summary>
        /// 在连接上执行数据库的存储过程
        /// </summary>
        /// <param name="spp">存储过程参数</param>
        /// <param name="procName">存储过程名</param>
        /// <returns> datatable </returns>
        public static void PreExecutePorcedure(string procName, SP_Parameter[] spp, ref DataTable datatable)
        {
            SqlParameter[] parameter = new SqlParameter[spp.Length];
            for (int i = 0; i < parameter.Length; i++)
            {
                if (spp[i].Size == 0) parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType);
                else parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType, spp[i].Size);
                parameter[i].Value = spp[i].Value;
            }
            ExecutePorcedure(procName, parameter, ref datatable);
        }
        /// <summary>
        /// 在连接上执行数据库的存储过程
        /// </summary>
        /// <param name="spp">存储过程参数</param>
        /// <param name="procName">存储过程名</param>
        /// <returns> dataset </returns>
        public static void PreExecutePorcedure(string procName, SP_Parameter[] spp, ref DataSet dataset)
        {
            SqlParameter[] parameter = new SqlParameter[spp.Length];
            for (int i = 0; i < parameter.Length; i++)
            {
                if (spp[i].Size == 0) parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType);
                else parameter[i] = new SqlParameter(spp[i].Name, spp[i].DbType, spp[i].Size);
                parameter[i].Value = spp[i].Value;
            }
            // Each result set the procedure returns becomes a table in the caller's DataSet.
            ExecutePorcedure(procName, parameter, ref dataset);
        }

        /// <summary>
        /// 在连接上执行数据库的存储过程并返回整数值
        /// </summary>
        /// <param name="collection">代表参数的数据集</param>
        /// <param name="procName">存储过程名</param>
        public static int ExecuteReturnValuePorcedure(string procName, SqlParameter[] collection)
        {
            SqlConnection cn = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(procName, cn);
            command.CommandType = CommandType.StoredProcedure;
            // Starts at -1, but every failure rethrows, so any returned value comes from the
            // procedure itself.
            int ret = -1;
            try
            {
                cn.Open();
                int i = 0;
                for (i = 0; i < collection.Length; i++)
                    command.Parameters.Add(collection[i]);
                // Added after the caller's parameters. Its ReturnValue direction, not its name,
                // ties it to the procedure's RETURN value.
                SqlParameter p = new SqlParameter("ReturnValue", SqlDbType.Int, 4);
                p.Direction = ParameterDirection.ReturnValue;
                command.Parameters.Add(p);
                command.ExecuteNonQuery();
                // SQL Server procedures return an int, 0 when no RETURN statement runs, so this
                // unboxing holds.
                ret = (int)p.Value;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                command.Parameters.Clear();
                cn.Close();
            }
            return ret;
        }

        /// <summary>
        /// 在连接上执行数据库的存储过程
        /// </summary>
        /// <param name="collection">代表参数的数据集</param>
        /// <param name="procName">存储过程名</param>
        public static void ExecutePorcedure(string procName, SqlParameter[] collection, ref DataSet dataset)
        {
            SqlConnection cn = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(procName, cn);
            command.CommandType = CommandType.StoredProcedure;
            try
            {
                cn.Open();
                SqlDataAdapter dataAdapter = new SqlDataAdapter();
                for (int i = 0; i < collection.Length; i++)
                    command.Parameters.Add(collection[i]);
                dataAdapter.SelectCommand = command;
                // The adapter runs the procedure as its select command, and every result set is
                // added to the caller's DataSet as a new table.
                dataAdapter.Fill(dataset);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                command.Parameters.Clear();
                cn.Close();
            }
        }

        /// <summary>
        /// 在连接上执行数据库的存储过程
        /// </summary>
        /// <param name="collection">代表参数的数据集</param>
        /// <param name="procName">存储过程名</param>
        public static void ExecutePorcedure(string procName, SqlParameter[] collection, ref DataTable datatable)
        {
            SqlConnection cn = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(procName, cn);
            command.CommandType = CommandType.StoredProcedure;
            try
            {
                cn.Open();
                SqlDataAdapter dataAdapter = new SqlDataAdapter();
                for (int i = 0; i < collection.Length; i++)
                    command.Parameters.Add(collection[i]);
                dataAdapter.SelectCommand = command;
                // Only the first result set's rows are added to the caller's table.
                dataAdapter.Fill(datatable);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                command.Parameters.Clear();
                cn.Close();
            }
        }

        public static object ExecuteScalar(string sqlstr)
        {
            SqlConnection cn = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(sqlstr, cn);
            // Returns the first column of the first row; a SQL NULL there comes back as
            // DBNull.Value, not null.
            object obj = null;
            try
            {
                cn.Open();
                // Returns null when the query returns no rows; a failing query throws.
                obj = command.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                cn.Close();
            }
            return obj;
        }

    }
}
