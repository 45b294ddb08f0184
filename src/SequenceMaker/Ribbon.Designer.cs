using System;
using System.ComponentModel;
using Microsoft.Office.Tools.Ribbon;

namespace SequenceMaker
{
    partial class Ribbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        private void UpdateControlResource()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ribbon));

            resources.ApplyResources(groupInterfaceChange, groupInterfaceChange.Name);
            resources.ApplyResources(buttonPrevPage, buttonPrevPage.Name);
            resources.ApplyResources(buttonNextPage, buttonNextPage.Name);

            for (int ii = 0; ii < dropDownInterfaces.Count; ++ii)
            {
                resources.ApplyResources(groupInterfaces[ii], ((RibbonGroup)groupInterfaces[0]).Name);
                ((RibbonGroup)groupInterfaces[ii]).Label = Properties.Resources.InterfaceLabel + " #" + (ii + 1).ToString("G", null);    //resourceはRibbonMakerで記載できず空欄となるため対応

                resources.ApplyResources(dropDownInterfaces[ii], ((RibbonDropDown)dropDownInterfaces[0]).Name);
                resources.ApplyResources(boxRsPorts[ii], ((RibbonBox)boxRsPorts[0]).Name);
                resources.ApplyResources(dropDownRsComports[ii], ((RibbonDropDown)dropDownRsComports[0]).Name);
                resources.ApplyResources(buttonRsComportUpdates[ii], ((RibbonButton)buttonRsComportUpdates[0]).Name);
                ((RibbonButton)buttonRsComportUpdates[ii]).Label = "";

                resources.ApplyResources(comboBoxRsSpeeds[ii], ((RibbonComboBox)comboBoxRsSpeeds[0]).Name);
                resources.ApplyResources(editBoxLanIps[ii], ((RibbonEditBox)editBoxLanIps[0]).Name);
                resources.ApplyResources(editBoxLanPorts[ii], ((RibbonEditBox)editBoxLanPorts[0]).Name);
                resources.ApplyResources(dropDownGpibNiBoardIds[ii], ((RibbonDropDown)dropDownGpibNiBoardIds[0]).Name);
                resources.ApplyResources(dropDownGpibNiAddresss[ii], ((RibbonDropDown)dropDownGpibNiAddresss[0]).Name);
                resources.ApplyResources(dropDownGpibContecBoardIds[ii], ((RibbonDropDown)dropDownGpibContecBoardIds[0]).Name);
                resources.ApplyResources(dropDownGpibContecAddresss[ii], ((RibbonDropDown)dropDownGpibContecAddresss[0]).Name);
                resources.ApplyResources(boxVisaAddresses[ii], ((RibbonBox)boxVisaAddresses[0]).Name);
                resources.ApplyResources(comboBoxVisaAddresses[ii], ((RibbonComboBox)comboBoxVisaAddresses[0]).Name);
                resources.ApplyResources(buttonVisaAddressUpdates[ii], ((RibbonButton)buttonVisaAddressUpdates[0]).Name);
                ((RibbonButton)buttonVisaAddressUpdates[ii]).Label = "";
                resources.ApplyResources(buttonVirtualCommands[ii], ((RibbonButton)buttonVirtualCommands[0]).Name);
            }

            resources.ApplyResources(groupControl, groupControl.Name);
            resources.ApplyResources(editBoxTimeout, editBoxTimeout.Name);
            resources.ApplyResources(editBoxWait, editBoxWait.Name);
            resources.ApplyResources(editBoxRepeatNum, editBoxRepeatNum.Name);
            resources.ApplyResources(buttonStart, buttonStart.Name);
            resources.ApplyResources(buttonStop, buttonStop.Name);

            resources.ApplyResources(groupOption, groupOption.Name);
            resources.ApplyResources(checkBoxSendCheck, checkBoxSendCheck.Name);
            resources.ApplyResources(checkBoxOverWrite, checkBoxOverWrite.Name);
            resources.ApplyResources(checkBoxSeparateComma, checkBoxSeparateComma.Name);

            resources.ApplyResources(groupTool, groupTool.Name);
            resources.ApplyResources(buttonDeviceManager, buttonDeviceManager.Name);
            resources.ApplyResources(buttonNetwork, buttonNetwork.Name);
            resources.ApplyResources(buttonReset, buttonReset.Name);
            resources.ApplyResources(buttonCommandMonitor, buttonCommandMonitor.Name);
            resources.ApplyResources(buttonSingleStart, buttonSingleStart.Name);

            resources.ApplyResources(groupHelp, groupHelp.Name);
            resources.ApplyResources(buttonManual, buttonManual.Name);
            resources.ApplyResources(buttonBrilavelWeb, buttonBrilavelWeb.Name);
            resources.ApplyResources(buttonVersion, buttonVersion.Name);
        }

        private void CreateControlArrayList()
        {
            groupInterfaces.Add(this.groupInterface1);
            groupInterfaces.Add(this.groupInterface2);
            groupInterfaces.Add(this.groupInterface3);
            groupInterfaces.Add(this.groupInterface4);
            groupInterfaces.Add(this.groupInterface5);
            groupInterfaces.Add(this.groupInterface6);
            groupInterfaces.Add(this.groupInterface7);
            groupInterfaces.Add(this.groupInterface8);
            groupInterfaces.Add(this.groupInterface9);
            groupInterfaces.Add(this.groupInterface10);
            groupInterfaces.Add(this.groupInterface11);
            groupInterfaces.Add(this.groupInterface12);
            foreach (object groupInterface in groupInterfaces)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonGroup)groupInterface).DialogLauncherClick += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.groupInterface_DialogLauncherClick);
            }

            dropDownInterfaces.Add(this.dropDownInterface1);
            dropDownInterfaces.Add(this.dropDownInterface2);
            dropDownInterfaces.Add(this.dropDownInterface3);
            dropDownInterfaces.Add(this.dropDownInterface4);
            dropDownInterfaces.Add(this.dropDownInterface5);
            dropDownInterfaces.Add(this.dropDownInterface6);
            dropDownInterfaces.Add(this.dropDownInterface7);
            dropDownInterfaces.Add(this.dropDownInterface8);
            dropDownInterfaces.Add(this.dropDownInterface9);
            dropDownInterfaces.Add(this.dropDownInterface10);
            dropDownInterfaces.Add(this.dropDownInterface11);
            dropDownInterfaces.Add(this.dropDownInterface12);

            InterfaceString[0] = Properties.Resources.NotUse;
            InterfaceString[6] = Properties.Resources.Virtual;

            foreach (object dropDownInterface in dropDownInterfaces)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonDropDown)dropDownInterface).SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.dropDownInterface_SelectionChanged);

                foreach (string label in InterfaceString)
                {
                    RibbonDropDownItem item = this.Factory.CreateRibbonDropDownItem();
                    item.Label = label;
                    ((Microsoft.Office.Tools.Ribbon.RibbonDropDown)dropDownInterface).Items.Add(item);
                }
            }

            boxRsPorts.Add(this.boxRsComport1);
            boxRsPorts.Add(this.boxRsComport2);
            boxRsPorts.Add(this.boxRsComport3);
            boxRsPorts.Add(this.boxRsComport4);
            boxRsPorts.Add(this.boxRsComport5);
            boxRsPorts.Add(this.boxRsComport6);
            boxRsPorts.Add(this.boxRsComport7);
            boxRsPorts.Add(this.boxRsComport8);
            boxRsPorts.Add(this.boxRsComport9);
            boxRsPorts.Add(this.boxRsComport10);
            boxRsPorts.Add(this.boxRsComport11);
            boxRsPorts.Add(this.boxRsComport12);

            dropDownRsComports.Add(this.dropDownRsComport1);
            dropDownRsComports.Add(this.dropDownRsComport2);
            dropDownRsComports.Add(this.dropDownRsComport3);
            dropDownRsComports.Add(this.dropDownRsComport4);
            dropDownRsComports.Add(this.dropDownRsComport5);
            dropDownRsComports.Add(this.dropDownRsComport6);
            dropDownRsComports.Add(this.dropDownRsComport7);
            dropDownRsComports.Add(this.dropDownRsComport8);
            dropDownRsComports.Add(this.dropDownRsComport9);
            dropDownRsComports.Add(this.dropDownRsComport10);
            dropDownRsComports.Add(this.dropDownRsComport11);
            dropDownRsComports.Add(this.dropDownRsComport12);
            foreach (object dropDownRsComport in dropDownRsComports)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonDropDown)dropDownRsComport).SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.dropDownRsComport_SelectionChanged);
            }
            this.UpdateRsComport(true);
            this.UpdateRsComportSelectedItemIndex();

            buttonRsComportUpdates.Add(this.buttonRsComportUpdate1);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate2);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate3);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate4);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate5);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate6);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate7);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate8);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate9);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate10);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate11);
            buttonRsComportUpdates.Add(this.buttonRsComportUpdate12);
            foreach (object buttonRsComportUpdate in buttonRsComportUpdates)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonButton)buttonRsComportUpdate).Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonRsComportUpdate_Click);
            }

            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed1);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed2);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed3);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed4);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed5);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed6);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed7);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed8);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed9);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed10);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed11);
            comboBoxRsSpeeds.Add(this.comboBoxRsSpeed12);
            foreach (object comboBoxRsSpeed in comboBoxRsSpeeds)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonComboBox)comboBoxRsSpeed).TextChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.comboBoxRsSpeed_TextChanged);
            }

            editBoxLanIps.Add(this.editBoxLanIp1);
            editBoxLanIps.Add(this.editBoxLanIp2);
            editBoxLanIps.Add(this.editBoxLanIp3);
            editBoxLanIps.Add(this.editBoxLanIp4);
            editBoxLanIps.Add(this.editBoxLanIp5);
            editBoxLanIps.Add(this.editBoxLanIp6);
            editBoxLanIps.Add(this.editBoxLanIp7);
            editBoxLanIps.Add(this.editBoxLanIp8);
            editBoxLanIps.Add(this.editBoxLanIp9);
            editBoxLanIps.Add(this.editBoxLanIp10);
            editBoxLanIps.Add(this.editBoxLanIp11);
            editBoxLanIps.Add(this.editBoxLanIp12);
            foreach (object editBoxLanIp in editBoxLanIps)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonEditBox)editBoxLanIp).TextChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.editBoxLanIp_TextChanged);
            }

            editBoxLanPorts.Add(this.editBoxLanPort1);
            editBoxLanPorts.Add(this.editBoxLanPort2);
            editBoxLanPorts.Add(this.editBoxLanPort3);
            editBoxLanPorts.Add(this.editBoxLanPort4);
            editBoxLanPorts.Add(this.editBoxLanPort5);
            editBoxLanPorts.Add(this.editBoxLanPort6);
            editBoxLanPorts.Add(this.editBoxLanPort7);
            editBoxLanPorts.Add(this.editBoxLanPort8);
            editBoxLanPorts.Add(this.editBoxLanPort9);
            editBoxLanPorts.Add(this.editBoxLanPort10);
            editBoxLanPorts.Add(this.editBoxLanPort11);
            editBoxLanPorts.Add(this.editBoxLanPort12);
            foreach (object editBoxLanPort in editBoxLanPorts)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonEditBox)editBoxLanPort).TextChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.editBoxLanPort_TextChanged);
            }

            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId1);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId2);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId3);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId4);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId5);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId6);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId7);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId8);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId9);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId10);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId11);
            dropDownGpibNiBoardIds.Add(this.dropDownGpibNiBoardId12);
            foreach (object dropDownGpibNiBoardId in dropDownGpibNiBoardIds)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonDropDown)dropDownGpibNiBoardId).SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.dropDownGpibNiBoardId_SelectionChanged);
            }

            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress1);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress2);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress3);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress4);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress5);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress6);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress7);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress8);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress9);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress10);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress11);
            dropDownGpibNiAddresss.Add(this.dropDownGpibNiAddress12);
            foreach (object dropDownGpibNiAddress in dropDownGpibNiAddresss)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonDropDown)dropDownGpibNiAddress).SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.dropDownGpibNiAddress_SelectionChanged);
            }

            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId1);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId2);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId3);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId4);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId5);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId6);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId7);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId8);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId9);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId10);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId11);
            dropDownGpibContecBoardIds.Add(this.dropDownGpibContecBoardId12);
            foreach (object dropDownGpibContecBoardId in dropDownGpibContecBoardIds)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonDropDown)dropDownGpibContecBoardId).SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.dropDownGpibContecBoardIds_SelectionChanged);
            }

            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress1);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress2);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress3);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress4);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress5);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress6);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress7);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress8);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress9);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress10);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress11);
            dropDownGpibContecAddresss.Add(this.dropDownGpibContecAddress12);
            foreach (object dropDownGpibContecAddress in dropDownGpibContecAddresss)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonDropDown)dropDownGpibContecAddress).SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.dropDownGpibContecAddress_SelectionChanged);
            }

            boxVisaAddresses.Add(this.boxVisaAddress1);
            boxVisaAddresses.Add(this.boxVisaAddress2);
            boxVisaAddresses.Add(this.boxVisaAddress3);
            boxVisaAddresses.Add(this.boxVisaAddress4);
            boxVisaAddresses.Add(this.boxVisaAddress5);
            boxVisaAddresses.Add(this.boxVisaAddress6);
            boxVisaAddresses.Add(this.boxVisaAddress7);
            boxVisaAddresses.Add(this.boxVisaAddress8);
            boxVisaAddresses.Add(this.boxVisaAddress9);
            boxVisaAddresses.Add(this.boxVisaAddress10);
            boxVisaAddresses.Add(this.boxVisaAddress11);
            boxVisaAddresses.Add(this.boxVisaAddress12);

            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress1);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress2);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress3);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress4);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress5);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress6);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress7);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress8);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress9);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress10);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress11);
            comboBoxVisaAddresses.Add(this.comboBoxVisaAddress12);
            foreach (object comboBoxVisaAddress in comboBoxVisaAddresses)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonComboBox)comboBoxVisaAddress).TextChanged += new RibbonControlEventHandler(this.comboBoxVisaAddress_TextChanged);
            }

            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate1);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate2);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate3);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate4);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate5);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate6);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate7);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate8);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate9);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate10);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate11);
            buttonVisaAddressUpdates.Add(this.buttonVisaAddressUpdate12);
            foreach (object buttonVisaAddressUpdate in buttonVisaAddressUpdates)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonButton)buttonVisaAddressUpdate).Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonVisaAddressUpdate_Click);
            }

            buttonVirtualCommands.Add(this.buttonVirtualCommand1);
            buttonVirtualCommands.Add(this.buttonVirtualCommand2);
            buttonVirtualCommands.Add(this.buttonVirtualCommand3);
            buttonVirtualCommands.Add(this.buttonVirtualCommand4);
            buttonVirtualCommands.Add(this.buttonVirtualCommand5);
            buttonVirtualCommands.Add(this.buttonVirtualCommand6);
            buttonVirtualCommands.Add(this.buttonVirtualCommand7);
            buttonVirtualCommands.Add(this.buttonVirtualCommand8);
            buttonVirtualCommands.Add(this.buttonVirtualCommand9);
            buttonVirtualCommands.Add(this.buttonVirtualCommand10);
            buttonVirtualCommands.Add(this.buttonVirtualCommand11);
            buttonVirtualCommands.Add(this.buttonVirtualCommand12);
            int commandNo = 1;
            foreach (object buttonVirtualCommand in buttonVirtualCommands)
            {
                ((Microsoft.Office.Tools.Ribbon.RibbonButton)buttonVirtualCommand).Tag = commandNo++;
                ((Microsoft.Office.Tools.Ribbon.RibbonButton)buttonVirtualCommand).Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonVirtualCommand_Click);
            }
        }

        private void UpdateInterfaceVisible(int ifid)
        {
            INTERFACE_TYPE ifType = (INTERFACE_TYPE)((RibbonDropDown)dropDownInterfaces[ifid]).SelectedItemIndex;
            ((RibbonBox)boxRsPorts[ifid]).Visible = (ifType == INTERFACE_TYPE.RS_USB);
            ((RibbonDropDown)dropDownRsComports[ifid]).Visible = (ifType == INTERFACE_TYPE.RS_USB);
            ((RibbonButton)buttonRsComportUpdates[ifid]).Visible = (ifType == INTERFACE_TYPE.RS_USB);
            ((RibbonComboBox)comboBoxRsSpeeds[ifid]).Visible = (ifType == INTERFACE_TYPE.RS_USB);

            ((RibbonEditBox)editBoxLanIps[ifid]).Visible = (ifType == INTERFACE_TYPE.LAN);
            ((RibbonEditBox)editBoxLanPorts[ifid]).Visible = (ifType == INTERFACE_TYPE.LAN);

            ((RibbonDropDown)dropDownGpibNiBoardIds[ifid]).Visible = (ifType == INTERFACE_TYPE.GPIB_NI);
            ((RibbonDropDown)dropDownGpibNiAddresss[ifid]).Visible = (ifType == INTERFACE_TYPE.GPIB_NI);
            ((RibbonDropDown)dropDownGpibContecBoardIds[ifid]).Visible = (ifType == INTERFACE_TYPE.GPIB_CONTEC);
            ((RibbonDropDown)dropDownGpibContecAddresss[ifid]).Visible = (ifType == INTERFACE_TYPE.GPIB_CONTEC);
            ((RibbonBox)boxVisaAddresses[ifid]).Visible = (ifType == INTERFACE_TYPE.VISA);
            ((RibbonComboBox)comboBoxVisaAddresses[ifid]).Visible = (ifType == INTERFACE_TYPE.VISA);
            ((RibbonButton)buttonVisaAddressUpdates[ifid]).Visible = (ifType == INTERFACE_TYPE.VISA);

            ((RibbonButton)buttonVirtualCommands[ifid]).Visible = (ifType == INTERFACE_TYPE.VIRTUAL);
        }
        private void UpdateInterfaceVisibleAll()
        {
            foreach (object dropDownInterface in dropDownInterfaces)
            {
                int id = dropDownInterfaces.IndexOf((RibbonDropDown)dropDownInterface);
                UpdateInterfaceVisible(id);
            }
        }
    }
}
