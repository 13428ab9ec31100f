// Stand-in for the Android Bluetooth plugin "com.example.bluetoothfinder.BluetoothMain" (a device):
// it links two running copies of the game through one TCP connection on this machine. The setting
// BT_LINK ("host:port", default this machine's loopback on port 47800) is both where a created game
// listens and the one peer that a search finds. One base64 message a line.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Java
{
	[JavaName("com.example.bluetoothfinder.BluetoothMain")]
	public class BluetoothMain
	{
		static BluetoothMain single;
		string objectName = "";
		TcpListener listener;
		TcpClient client;
		StreamWriter writer;
		readonly object gate = new object();

		static string Link => Environment.GetEnvironmentVariable("BT_LINK") is string l && l != "" ? l : IPAddress.Loopback + ":47800";

		static IPEndPoint EndPoint(string address)
		{
			int colon = address.LastIndexOf(':');
			IPAddress host = Dns.GetHostAddresses(address.Substring(0, colon))[0];
			return new IPEndPoint(host, int.Parse(address.Substring(colon + 1)));
		}

		public static BluetoothMain instance() => single ??= new BluetoothMain();

		public void setContext(object activity, string objectName, int bufferSize) => this.objectName = objectName;

		void Callback(string method, string message) => UnityPlayer.UnitySendMessage(objectName, method, message);

		public void BluetoothEnable() => Debug("Bluetooth on");
		public void BluetoothDisable() => Debug("Bluetooth off");

		public void RequestToDiscoverable()
		{
			Close(false);
			try
			{
				listener = new TcpListener(EndPoint(Link));
				listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				listener.Start();
			}
			catch (SocketException e)
			{
				Debug("listen failed: " + e.Message);
				Callback("GBt_OnDisconnected", "");
				return;
			}
			TcpListener waiting = listener;
			new Thread(() =>
			{
				try
				{
					TcpClient peer = waiting.AcceptTcpClient();
					waiting.Stop();
					Connected(peer, "peer");
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public void StartFindBluetooth()
		{
			Callback("GBt_OnDeviceFounded", "ACTION_DISCOVERY_STARTED");
			Callback("GBt_OnDeviceFounded", Link + "|" + Environment.MachineName);
			Callback("GBt_OnDeviceFounded", "ACTION_DISCOVERY_FINISHED");
		}

		public void pairDevice(string name, string address)
		{
			new Thread(() =>
			{
				var peer = new TcpClient();
				try
				{
					peer.Connect(EndPoint(address));
				}
				catch (Exception e)
				{
					Debug("pair failed: " + e.Message);
					Callback("GBt_OnDisconnected", name);
					return;
				}
				Connected(peer, name);
			}) { IsBackground = true }.Start();
		}

		void Connected(TcpClient peer, string name)
		{
			lock (gate)
			{
				client = peer;
				writer = new StreamWriter(peer.GetStream()) { AutoFlush = true };
			}
			Callback("GBt_OnConnected", name);
			var reader = new StreamReader(peer.GetStream());
			try
			{
				for (string line; (line = reader.ReadLine()) != null;)
					Callback("GBt_OnMessage", line);
			}
			catch (Exception) { }
			lock (gate)
			{
				if (client != peer)
					return;
				client = null;
				writer = null;
			}
			peer.Close();
			Callback("GBt_OnDisconnected", name);
		}

		public void SendMessage(string base64)
		{
			lock (gate)
			{
				try
				{
					writer?.WriteLine(base64);
				}
				catch (IOException) { }
			}
		}

		public void Disconnect() => Close(true);

		void Close(bool tell)
		{
			TcpClient closing;
			lock (gate)
			{
				closing = client;
				client = null;
				writer = null;
			}
			bool was = closing != null || listener != null;
			listener?.Stop();
			listener = null;
			closing?.Close();
			if (tell && was)
				Callback("GBt_OnDisconnected", "");
		}

		public void Debug(string text) => UnityEngine.Debug.Log("BT " + text);
	}
}
