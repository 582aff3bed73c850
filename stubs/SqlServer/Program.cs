// Stand-in for SQL Server, which can't be had here. It listens on 127.0.0.1 and speaks as much TDS as
// Mono's SqlClient uses, and hands each statement to MariaDB, which holds the database's catalog.
// A SQL Server login (sa) is checked by MariaDB with that login's name and password; a Windows login
// by NTLM against the user file that NTLM_USER_FILE names, after which it works on MariaDB with the
// account that the setting SQLSERVER_WINDOWS_ACCOUNT names.
// Settings (environment): SQLSERVER_PORT (1433), SQLSERVER_MARIADB (the MariaDB connection string,
// by default its socket), SQLSERVER_WINDOWS_ACCOUNT ("User ID=...;Password=...").
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433"));
listener.Start();
while (true)
{
	TcpClient client = await listener.AcceptTcpClientAsync();
	_ = Task.Run(() => new Session(client).Run());
}

class Session(TcpClient client)
{
	static readonly string mariadb = Environment.GetEnvironmentVariable("SQLSERVER_MARIADB") ?? "Server=/run/mysqld/mysqld.sock";
	static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
	readonly Stream stream = client.GetStream();
	MySqlConnection db;
	NegotiateAuthentication windowsLogin;
	string database = "";

	public void Run()
	{
		try
		{
			while (true)
			{
				byte[] message = Read(out byte type);
				switch (type)
				{
					case 0x12: Send(PreLogin()); break;
					case 0x10: Login7(message); break;
					case 0x11: Sspi(message); break;
					case 0x01: Execute(Encoding.Unicode.GetString(message, HeadersLength(message), message.Length - HeadersLength(message)), new List<MySqlParameter>()); break;
					case 0x03: Rpc(message); break;
				}
			}
		}
		catch (Exception e) when (e is IOException or EndOfStreamException)
		{
		}
		finally
		{
			db?.Dispose();
			client.Dispose();
		}
	}

	// A message is one or more packets; the last has status bit 1 (end of message).
	byte[] Read(out byte type)
	{
		MemoryStream message = new MemoryStream();
		byte[] header = new byte[8];
		do
		{
			stream.ReadExactly(header);
			byte[] payload = new byte[(header[2] << 8 | header[3]) - 8];
			stream.ReadExactly(payload);
			message.Write(payload);
		}
		while ((header[1] & 1) == 0);
		type = header[0];
		return message.ToArray();
	}

	// Answers go out as tabular result packets of at most 4096 bytes, the client's size before login.
	void Send(byte[] message)
	{
		for (int at = 0; at == 0 || at < message.Length; at += 4088)
		{
			int length = Math.Min(4088, message.Length - at);
			stream.Write(new byte[] { 0x04, (byte)(at + length == message.Length ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, 0, 0 });
			stream.Write(message, at, length);
		}
	}

	static int HeadersLength(byte[] message) => BitConverter.ToInt32(message, 0);

	static byte[] PreLogin()
	{
		// VERSION, ENCRYPTION (not supported, so no TLS), INSTOPT and MARS, then their data.
		return new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 };
	}

	static string LoginString(byte[] login, int at) => Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, at), BitConverter.ToUInt16(login, at + 2) * 2);

	void Login7(byte[] login)
	{
		database = LoginString(login, 68);
		if ((login[25] & 0x80) != 0)
		{
			windowsLogin = new NegotiateAuthentication(new NegotiateAuthenticationServerOptions());
			Sspi(login.AsSpan(BitConverter.ToUInt16(login, 78), BitConverter.ToUInt16(login, 80)).ToArray());
			return;
		}
		string user = LoginString(login, 40);
		// The password is scrambled: each byte's halves swapped, then XORed with 0xA5.
		byte[] password = login.AsSpan(BitConverter.ToUInt16(login, 44), BitConverter.ToUInt16(login, 46) * 2).ToArray();
		for (int i = 0; i < password.Length; i++)
		{
			int b = password[i] ^ 0xA5;
			password[i] = (byte)(b << 4 | b >> 4);
		}
		Open(new MySqlConnectionStringBuilder(mariadb) { UserID = user, Password = Encoding.Unicode.GetString(password) }, user);
	}

	void Sspi(byte[] token)
	{
		byte[] blob = windowsLogin.GetOutgoingBlob(token, out NegotiateAuthenticationStatusCode status);
		if (status == NegotiateAuthenticationStatusCode.ContinueNeeded)
		{
			Send(Token(0xED, w => w.Write(blob)));
		}
		else if (status == NegotiateAuthenticationStatusCode.Completed)
		{
			Open(new MySqlConnectionStringBuilder(mariadb + ";" + Environment.GetEnvironmentVariable("SQLSERVER_WINDOWS_ACCOUNT")), windowsLogin.RemoteIdentity.Name ?? "");
		}
		else
		{
			LoginFailed("Login failed. The login is from an untrusted domain and cannot be used with Windows authentication.");
		}
	}

	void Open(MySqlConnectionStringBuilder account, string user)
	{
		account.Database = database;
		try
		{
			db = new MySqlConnection(account.ConnectionString);
			db.Open();
		}
		catch (MySqlException e)
		{
			LoginFailed(e.ErrorCode == MySqlErrorCode.AccessDenied ? $"Login failed for user '{user}'." : e.Message);
		}
		Send([.. Token(0xAD, w => { w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(w, "Microsoft SQL Server"); w.Write(new byte[] { 15, 0, 0x07, 0xD0 }); }),
			.. Token(0xE3, w => { w.Write((byte)1); BVarChar(w, database); BVarChar(w, ""); }),
			.. Token(0xE3, w => { w.Write((byte)7); w.Write((byte)5); w.Write(collation); w.Write((byte)0); }),
			.. Done(0, 0)]);
	}

	void LoginFailed(string message)
	{
		Send([.. Error(18456, 14, message), .. Done(2, 0)]);
		throw new EndOfStreamException();
	}

	// An RPC of sp_executesql: the statement, its declarations, then the named values (nvarchar).
	void Rpc(byte[] message)
	{
		BinaryReader r = new BinaryReader(new MemoryStream(message, HeadersLength(message), message.Length - HeadersLength(message)));
		ushort procedure = r.ReadUInt16();
		r.ReadBytes(procedure == 0xFFFF ? 2 : procedure * 2);
		r.ReadUInt16();
		List<MySqlParameter> parameters = new List<MySqlParameter>();
		while (r.BaseStream.Position < r.BaseStream.Length)
		{
			string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
			r.ReadByte();
			if (r.ReadByte() != 0xE7)
			{
				throw new NotSupportedException("Only nvarchar parameters are supported");
			}
			r.ReadBytes(7);
			ushort length = r.ReadUInt16();
			parameters.Add(new MySqlParameter(name, length == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length))));
		}
		Execute((string)parameters[0].Value, parameters.Skip(2).ToList());
	}

	void Execute(string sql, List<MySqlParameter> parameters)
	{
		// MariaDB reads a quoted name in ORDER BY as a constant, where T-SQL reads the column alias.
		sql = Regex.Replace(sql, @"ORDER BY[^()]*$", m => m.Value.Replace('\'', '`'), RegexOptions.IgnoreCase);
		MemoryStream answer = new MemoryStream();
		try
		{
			using MySqlCommand command = new MySqlCommand(sql, db);
			command.Parameters.AddRange(parameters.ToArray());
			using MySqlDataReader reader = command.ExecuteReader();
			do
			{
				if (reader.FieldCount > 0)
				{
					answer.Write(Results(reader, out long rows));
					answer.Write(Done(0x11, rows));
				}
			}
			while (reader.NextResult());
			answer.Write(Done(0, 0));
		}
		catch (MySqlException e)
		{
			answer.Write(Error(e.Number, 16, e.Message));
			answer.Write(Done(2, 0));
		}
		Send(answer.ToArray());
	}

	// Whole numbers go as bigint, everything else as nvarchar(4000), syscomments' text size.
	static byte[] Results(MySqlDataReader reader, out long rows)
	{
		bool[] number = Enumerable.Range(0, reader.FieldCount).Select(i => Type.GetTypeCode(reader.GetFieldType(i)) is >= TypeCode.SByte and <= TypeCode.Int64).ToArray();
		MemoryStream results = new MemoryStream();
		BinaryWriter w = new BinaryWriter(results);
		w.Write((byte)0x81);
		w.Write((ushort)reader.FieldCount);
		for (int i = 0; i < reader.FieldCount; i++)
		{
			w.Write(0);
			w.Write((ushort)1);
			w.Write(number[i] ? new byte[] { 0x26, 8 } : [0xE7, 0x40, 0x1F, .. collation]);
			BVarChar(w, reader.GetName(i));
		}
		for (rows = 0; reader.Read(); rows++)
		{
			w.Write((byte)0xD1);
			for (int i = 0; i < reader.FieldCount; i++)
			{
				if (reader.IsDBNull(i))
				{
					w.Write(number[i] ? new byte[] { 0 } : [0xFF, 0xFF]);
				}
				else if (number[i])
				{
					w.Write((byte)8);
					w.Write(Convert.ToInt64(reader.GetValue(i)));
				}
				else
				{
					byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i))!);
					w.Write((ushort)text.Length);
					w.Write(text);
				}
			}
		}
		return results.ToArray();
	}

	static void BVarChar(BinaryWriter w, string text)
	{
		w.Write((byte)text.Length);
		w.Write(Encoding.Unicode.GetBytes(text));
	}

	static byte[] Token(byte type, Action<BinaryWriter> body)
	{
		MemoryStream data = new MemoryStream();
		body(new BinaryWriter(data));
		return [type, .. BitConverter.GetBytes((ushort)data.Length), .. data.ToArray()];
	}

	static byte[] Error(int number, byte severity, string message)
	{
		return Token(0xAA, w =>
		{
			w.Write(number);
			w.Write((byte)1);
			w.Write(severity);
			w.Write((ushort)message.Length);
			w.Write(Encoding.Unicode.GetBytes(message));
			BVarChar(w, "localhost");
			BVarChar(w, "");
			w.Write(1);
		});
	}

	static byte[] Done(ushort status, long rows)
	{
		return [0xFD, .. BitConverter.GetBytes(status), 0xC1, 0, .. BitConverter.GetBytes(rows)];
	}
}
