/*
 * Declares the COM-visible contract through which an outside program starts and stops the tool,
 * reads and writes its settings, and exchanges messages over instrument links. Settings pass as
 * plain object parameters, with ref on the Get methods so the caller's own variable receives the
 * value, and the Create methods hand out instances of the settings classes to fill in. Links are
 * picked by an integer interfaceNo, and every method except the factories, the name lists and
 * GetVersion reports an int result.
 */
using System;
using System.Runtime.InteropServices;

namespace SequenceMaker {
    [ComVisible(true)]
    public interface IExportFunctions {
        // run, stop
        int Start();
        int Stop();
        int GetStatus();

        // read and write parameter
        int GetControlSetting(ref object controlSetting);
        int SetControlSetting(object controlSetting);
        int GetOptionSetting(ref object optionSetting);
        int SetOptionSetting(object optionSetting);
        /// <summary>
        /// commandNo picks one entry inside the interface chosen by interfaceNo, so a command is
        /// addressed by two indices.
        /// </summary>
        int GetVirtualCommand(ref object virtualCommand, int interfaceNo, int commandNo);
        int SetVirtualCommand(object virtualCommand, int interfaceNo, int commandNo);
        int GetInterfaceSetting(ref object interfaceSetting, int interfaceNo);
        int SetInterfaceSetting(object interfaceSetting, int interfaceNo);
        int GetSequenceMakerSetting(ref object sequenceMakerSetting);
        int SetSequenceMakerSetting(object sequenceMakerSetting);
        int ReadSequenceMakerSetting(
            ref object sequenceMakerSetting,
            string pathname);
        int WriteSequenceMakerSetting(
            object sequenceMakerSetting,
            string pathname);
        ControlParameter CreateControlParameter();
        OptionParameter CreateOptionParameter();
        VirtualCommand CreateVirtualCommand();
        InterfaceParameter CreateInterfaceParameter();
        SequenceMakerParameter CreateSequenceMakerParameter();
        BinaryData CreateBinaryData();

        
        // communication
        int InterfaceOpen(int interfaceNo);
        int InterfaceClose(int interfaceNo);
        int SendMessage(int interfaceNo, string sendMessage);
        int SendBinary(int interfaceNo, byte[] sendMessage);
        /// <summary>
        /// Double.NaN as the default marks a timeout the caller left out, since no real value
        /// equals NaN, and the parameter shows up as optional to COM callers.
        /// </summary>
        int ReceiveMessage(
            int interfaceNo,
            ref string receiveMessage,
            double timeout = Double.NaN);
        int SendReceiveMessage(
            int interfaceNo,
            string sendMessage,
            ref string receiveMessage,
            double timeout = Double.NaN);
        int SendReceiveIeeeBinary(
            int interfaceNo,
            string sendMessage,
            ref object receiveMessage,
            double timeout = Double.NaN);
        int SendReceiveSimpleBinary(
            int interfaceNo,
            string sendMessage,
            int receiveLength,
            ref object receiveMessage,
            double timeout = Double.NaN);

        string[] GetComPortName();
        string[] GetVisaAddress();
        string[] GetContecDigitalIoDeviceName();
        string[] GetCameraDeviceName();

        string GetVersion();
    }
}
