/*
 * Sends one command string to a device over a new TCP connection and collects the whole reply,
 * returning it as a _returnResponseXml. A connection is opened on each call to the fixed port, the
 * command is written once, and reading goes on until the peer closes the stream. Errors of any
 * kind come back as result "ERROR" with a message instead of an exception.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Net;

namespace ixraLix
{
	public class cl_network_tcp_sync
	{
        /// <summary>
        /// Every command from this class goes to this one TCP port on the target address.
        /// </summary>
        private const int port = 44669;

        

        public cl_dataStructures._returnResponseXml tcp_sendCommand_SYNC(string _xmlCommand, string endpointIPAddress)
        {
            cl_dataStructures._returnResponseXml _result;
            _result = new cl_dataStructures._returnResponseXml();


            try
            {
                //now build the new endpoint
                IPAddress ipAddress = IPAddress.Parse(endpointIPAddress);
                // IPAddress.Parse accepts only a literal address, so a host name fails here and
                // becomes an "ERROR" result.
                IPEndPoint ipEndPointToConnect = new IPEndPoint(ipAddress, port);

                //and the network connection
                using Socket ns = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);   // closed on leaving this block, also when Connect, Send or Receive throws
                try
                {
                    ns.Connect(ipEndPointToConnect);
                }
                catch (Exception e)
                {
                    // Rethrown with the connect error's message so that it reaches the outer catch
                    // and becomes the result message.
                    throw new System.Exception(e.Message, e.InnerException);
                }

                ns.Send(Encoding.ASCII.GetBytes(_xmlCommand));

                int bytesRead = 0;
                bool done = false;
                while (!done)
                {
                    byte[] bytes = Encoding.ASCII.GetBytes(_xmlCommand);
                    bytesRead = ns.Receive(bytes);

                    // The xml field starts as null, and string concatenation treats null as empty,
                    // so the first chunk simply becomes the value.
                    _result.xml = _result.xml + Encoding.ASCII.GetString(bytes, 0, bytesRead);

                    // The loop ends only when Receive returns 0, which happens once the device has
                    // closed its side of the connection.
                    if (bytesRead == 0)
                        done = true;
                }


                ns.Close();

                // Removes every "<EOF>" marker from the collected reply before it is returned.
                _result.xml = _result.xml.Replace("<EOF>", "");

                _result.result = "OK";
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }


    }
}
