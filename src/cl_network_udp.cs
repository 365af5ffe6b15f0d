/*
 * Receives UDP datagrams from any sender on port 44668 and decodes each as UTF-8 text. Each
 * message goes to cl_xmlFunctions for parsing, and any message whose result is not "OK" is logged.
 * The socket binds when the object is constructed, and start_udpListener posts the first
 * asynchronous receive.
 */
using System;
using System.Net.Sockets;
using System.Net;
using Android.Util;


namespace ixraLix
{
    public class cl_network_udp
    {
        static readonly string TAG = "X:" + typeof(cl_network_udp).Name;

        static int port = 44668;
        /// <summary>
        /// Binding happens in this initializer, so a second instance on the same port fails in its
        /// constructor.
        /// </summary>
        UdpClient client = new UdpClient(port);

        public cl_network_udp() { }

        public void start_udpListener()
        {
            cl_xmlFunctions xmlFunctions = new cl_xmlFunctions();
            try
            {
                client.BeginReceive(new AsyncCallback(udp_receiveMessage), null);
            }
            catch (Exception ex)
            {
                Log.Debug(TAG, "START UDP Error: " + ex.Message);
            }//End try
        }//End StartListener


        private void udp_receiveMessage(IAsyncResult result)
        {
            // The initial address is needed only to pass the endpoint by ref. EndReceive replaces
            // it with the sender's address.
            IPEndPoint computer = new IPEndPoint(IPAddress.Any, port);
            byte[] message = null;
            try
            {
                message = client.EndReceive(result, ref computer);
            }
            catch (Exception ex)
            {
                Log.Debug(TAG, "RECEIVE UDP Error: " + ex.Message);
            }//End try
            // The next receive is posted before parsing (after a failed receive too), which keeps
            // one receive pending while this message is handled.
            start_udpListener();
            if (message != null)
            {
                parse_udp(System.Text.Encoding.UTF8.GetString(message));
            }//End If
        }//END ReceiveMessage



        private void parse_udp(string _message)
        {
            cl_xmlFunctions xmlFunctions = new cl_xmlFunctions();
            cl_dataStructures._returnResponse _return = xmlFunctions.xml_parse_UDPdata(_message);
            if (_return.result != "OK")
            {
                Log.Debug(TAG, "PARSE UDP Error: " + _return.message + " : " + _message);
            }//End If
        }//END parse_udp()

    }//End class
}//End namespace
