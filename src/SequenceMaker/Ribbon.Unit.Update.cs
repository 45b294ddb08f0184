/*
 * Builds the lists that index the twelve interface groups' ribbon controls, localizes their
 * captions, and shows only the settings that fit each group's selected interface type.
 * CreateControlArrayList fills parallel lists in the order 1 to 12, so one index picks the same
 * interface group in every list, and it gives each control kind one shared event handler.
 * UpdateControlResource walks those lists by index, so its per-interface loop runs zero times
 * until they are filled. UpdateInterfaceVisible reads a drop-down's selected index as an
 * INTERFACE_TYPE, which holds only because the drop-down items are created in InterfaceString
 * order; UpdateInterfaceVisibleAll repeats this for every group.
 */
using System;
using System.ComponentModel;
using Microsoft.Office.Tools.Ribbon;
using StringExtensions;

namespace SequenceMaker
{
    partial class Ribbon
    {
        /// <summary>
        /// Applies localized resources to every ribbon control, group by group. It covers the fixed
        /// groups by their own names and the twelve repeated interface groups through the parallel
        /// lists. CreateControlArrayList must run first, because the loop bound and every list
        /// lookup depend on it.
        /// </summary>
        private void UpdateControlResource()                                                    //コントロールの文字列情報更新
        {
            // The manager reads the resources tied to the Ribbon type. ApplyResources(control,
            // name) sets every property that is stored under that name for the current UI culture,
            // not only the text.
            ComponentResourceManager res = new ComponentResourceManager(typeof(Ribbon));

            // The page-switching group and its buttons have unique resource names, so each one is
            // localized under its own Name.
            res.ApplyResources(this.groupInterfaceChange, this.groupInterfaceChange.Name);
            res.ApplyResources(this.buttonPrevPage, this.buttonPrevPage.Name);
            res.ApplyResources(this.buttonNextPage, this.buttonNextPage.Name);

            // The loop is bounded by dropDownInterfaces.Count, so every other interface list must
            // hold at least that many entries. With twelve groups, ifid runs from 0 to 11.
            for (int ifid=0; ifid < dropDownInterfaces.Count; ifid++)										        // インターフェース群のテキスト更新
            {
                // Every copy is localized with the resource entries of the first instance's Name.
                // For example, groupInterfaces[5] gets the properties stored under
                // groupInterfaces[0].Name, so the resources hold one set of captions for all
                // twelve copies.
                res.ApplyResources(groupInterfaces[ifid], ((RibbonGroup)groupInterfaces[0]).Name);										//先頭インターフェースでテキスト更新
                ((RibbonGroup)groupInterfaces[ifid]).Label = global::SequenceMaker.Properties.Resources.InterfaceLabel + " #" + (ifid + 1).ValueToString("G");

                // The type drop-down takes its tooltip and caption from the first drop-down's
                // entries. Its item labels are not set here; they come from InterfaceString in
                // CreateControlArrayList.
                res.ApplyResources(dropDownInterfaces[ifid], ((RibbonDropDown)dropDownInterfaces[0]).Name);

                // The box is the container that UpdateInterfaceVisible hides together with the com
                // port controls inside it, so it is localized like the other members of the set.
                res.ApplyResources(boxRsPorts[ifid], ((RibbonBox)boxRsPorts[0]).Name);
                res.ApplyResources(dropDownRsComports[ifid], ((RibbonDropDown)dropDownRsComports[0]).Name);
                // The label is cleared only after ApplyResources has run, because ApplyResources
                // would otherwise put the resource caption back. This leaves the update button
                // without text, and the VISA update button below is treated the same way.
                res.ApplyResources(buttonRsComportUpdates[ifid], ((RibbonButton)buttonRsComportUpdates[0]).Name);
                ((RibbonButton)buttonRsComportUpdates[ifid]).Label = "";
                // The baud-rate combo box is localized from the first instance. Its TextChanged
                // handler is attached in CreateControlArrayList, not here.
                res.ApplyResources(comboBoxRsSpeeds[ifid], ((RibbonComboBox)comboBoxRsSpeeds[0]).Name);

                // The LAN IP and port edit boxes share the first group's captions, like all the
                // other per-interface controls.
                res.ApplyResources(editBoxLanIps[ifid], ((RibbonEditBox)editBoxLanIps[0]).Name);
                res.ApplyResources(editBoxLanPorts[ifid], ((RibbonEditBox)editBoxLanPorts[0]).Name);

                // The NI and Contec GPIB drop-downs follow the same pattern: board ID and address
                // for each of the twelve groups, all using index 0's resource names.
                res.ApplyResources(dropDownGpibNiBoardIds[ifid], ((RibbonDropDown)dropDownGpibNiBoardIds[0]).Name);
                res.ApplyResources(dropDownGpibNiAddresss[ifid], ((RibbonDropDown)dropDownGpibNiAddresss[0]).Name);

                res.ApplyResources(dropDownGpibContecBoardIds[ifid], ((RibbonDropDown)dropDownGpibContecBoardIds[0]).Name);
                res.ApplyResources(dropDownGpibContecAddresss[ifid], ((RibbonDropDown)dropDownGpibContecAddresss[0]).Name);

                // The VISA box, combo box and update button form one set, which is localized
                // together and shown together when the type is VISA.
                res.ApplyResources(boxVisaAddresses[ifid], ((RibbonBox)boxVisaAddresses[0]).Name);
                res.ApplyResources(comboBoxVisaAddresses[ifid], ((RibbonComboBox)comboBoxVisaAddresses[0]).Name);
                // The VISA update button's caption from the resources is cleared right after the
                // next line, matching the com port update button.
                res.ApplyResources(buttonVisaAddressUpdates[ifid], ((RibbonButton)buttonVisaAddressUpdates[0]).Name);
                ((RibbonButton)buttonVisaAddressUpdates[ifid]).Label = "";

                // The virtual-command button is localized here. Its Tag, which identifies the
                // group from 1 to 12, is set in CreateControlArrayList and is not touched by
                // ApplyResources unless the resources store a Tag.
                res.ApplyResources(buttonVirtualCommands[ifid], ((RibbonButton)buttonVirtualCommands[0]).Name);
            }

            // The remaining groups each occur only once, so they and their controls are localized
            // directly under their own Name, outside the loop.
            res.ApplyResources(this.groupControl, this.groupControl.Name);
            res.ApplyResources(this.editBoxTimeout, this.editBoxTimeout.Name);
            res.ApplyResources(this.editBoxWait, this.editBoxWait.Name);
            res.ApplyResources(this.editBoxRepeatNum, this.editBoxRepeatNum.Name);
            res.ApplyResources(this.buttonStart, this.buttonStart.Name);
            res.ApplyResources(this.buttonStop, this.buttonStop.Name);

            res.ApplyResources(this.groupOption, this.groupOption.Name);
            res.ApplyResources(this.checkBoxSendCheck, this.checkBoxSendCheck.Name);
            res.ApplyResources(this.checkBoxOverWrite, this.checkBoxOverWrite.Name);
            res.ApplyResources(this.checkBoxSeparateComma, this.checkBoxSeparateComma.Name);

            res.ApplyResources(this.groupInterval, this.groupInterval.Name);
            res.ApplyResources(this.checkBoxIntervalStart, this.checkBoxIntervalStart.Name);
            res.ApplyResources(this.editBoxIntervalTime, this.editBoxIntervalTime.Name);

            // These tool buttons open external tools or reset state; here they only receive
            // localized captions.
            res.ApplyResources(this.groupTool, this.groupTool.Name);
            res.ApplyResources(this.buttonDeviceManager, this.buttonDeviceManager.Name);
            res.ApplyResources(this.buttonNetwork, this.buttonNetwork.Name);
            res.ApplyResources(this.buttonReset, this.buttonReset.Name);
            res.ApplyResources(this.buttonCommandMonitor, this.buttonCommandMonitor.Name);
            res.ApplyResources(this.buttonSingleStart, this.buttonSingleStart.Name);

            // The help group is the last fixed group. It is localized the same way, under each
            // control's own name.
            res.ApplyResources(this.groupHelp, this.groupHelp.Name);
            res.ApplyResources(this.buttonManual, this.buttonManual.Name);
            res.ApplyResources(this.buttonBrilavelWeb, this.buttonBrilavelWeb.Name);
            res.ApplyResources(this.buttonVersion, this.buttonVersion.Name);
        }

        /// <summary>
        /// Fills the parallel per-interface lists and wires their events; it must run before
        /// UpdateControlResource and UpdateInterfaceVisible. Each call appends twelve more entries
        /// to every list and subscribes every handler again. A second call would therefore give
        /// 24-entry lists and handlers that fire twice.
        /// </summary>
        private void CreateControlArrayList()                   //コントロール配列リストの作成
        {
            // Groups are added in order 1 to 12. That order defines the index used across all the
            // lists below, so groupInterface3 is index 2 everywhere.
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

            // One shared dialog-launcher handler serves all twelve groups. It receives the clicked
            // group as its sender.
            foreach (RibbonGroup gr in groupInterfaces)
            {
                gr.DialogLauncherClick += new RibbonControlEventHandler(this.groupInterface_DialogLauncherClick);
            }

            // The interface-type drop-downs go in the same 1-to-12 order. dropDownInterfaces.Count
            // later drives the loops in UpdateControlResource.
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

            // The first and VIRTUAL entries of InterfaceString are overwritten with localized
            // text. This has to happen before the item loop below, because each item copies the
            // string at the moment it is created.
            InterfaceString[0] = global::SequenceMaker.Properties.Resources.NotUse;
            InterfaceString[(int)(INTERFACE_TYPE.VIRTUAL)] = global::SequenceMaker.Properties.Resources.Virtual;

            // Every type drop-down gets one item per InterfaceString entry, in array order. Item
            // index i is then read back as (INTERFACE_TYPE)i in UpdateInterfaceVisible, so the
            // array order must match the enum values.
            foreach (RibbonDropDown dd in dropDownInterfaces)
            {
                dd.SelectionChanged += new RibbonControlEventHandler(this.dropDownInterface_SelectionChanged);

                // The items are built from the same array for all twelve drop-downs. A later
                // change to InterfaceString therefore does not update items that have already been
                // added.
                foreach (string str in InterfaceString)
                {
                    // Ribbon items have to be created through the ribbon's Factory rather than
                    // with new; each drop-down gets its own item objects.
                    RibbonDropDownItem ddi = this.Factory.CreateRibbonDropDownItem();
                    ddi.Label = str;
                    dd.Items.Add(ddi);
                }
            }

            // The box lists get no handler. They exist only so that visibility and captions can be
            // set per index.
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

            // The com port drop-downs in 1-to-12 order share one SelectionChanged handler.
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

            // The handler is attached before UpdateRsComport runs, so any selection change made by
            // that call would already reach it.
            foreach (RibbonDropDown dd in dropDownRsComports)
            {
                dd.SelectionChanged += new RibbonControlEventHandler(this.dropDownRsComport_SelectionChanged);
            }

            // These two calls run once dropDownRsComports holds all twelve drop-downs, but before
            // buttonRsComportUpdates, comboBoxRsSpeeds and the later lists are filled. Those lists
            // are still empty at this point.
            UpdateRsComport(true);
            UpdateRsComportSelectedItemIndex();

            // The com port update buttons share one Click handler, which gets the clicked button
            // as its sender.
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

            foreach (RibbonButton bt in buttonRsComportUpdates)
            {
                bt.Click += new RibbonControlEventHandler(this.buttonRsComportUpdate_Click);
            }

            // The baud-rate combo boxes react to TextChanged, so both typed text and a picked list
            // value reach the shared handler.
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

            // There is one subscription per combo box; the handler tells the groups apart by its
            // sender.
            foreach(RibbonComboBox cb in comboBoxRsSpeeds)
            {
                cb.TextChanged += new RibbonControlEventHandler(this.comboBoxRsSpeed_TextChanged);
            }

            // The LAN IP edit boxes raise TextChanged into a single shared handler.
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

            foreach (RibbonEditBox eb in editBoxLanIps)
            {
                eb.TextChanged += new RibbonControlEventHandler(this.editBoxLanIp_TextChanged);
            }

            // The LAN port edit boxes likewise share one TextChanged handler.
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

            foreach (RibbonEditBox eb in editBoxLanPorts)
            {
                eb.TextChanged += new RibbonControlEventHandler(this.editBoxLanPort_TextChanged);
            }

            // The NI GPIB board-ID drop-downs are kept in index order with a shared
            // SelectionChanged handler.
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

            foreach (RibbonDropDown dd in dropDownGpibNiBoardIds)
            {
                dd.SelectionChanged += new RibbonControlEventHandler(this.dropDownGpibNiBoardId_SelectionChanged);
            }

            // The NI GPIB address drop-downs follow the same order and handler pattern.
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

            foreach (RibbonDropDown dd in dropDownGpibNiAddresss)
            {
                dd.SelectionChanged += new RibbonControlEventHandler(this.dropDownGpibNiAddress_SelectionChanged);
            }

            // The Contec GPIB board-ID drop-downs get their own shared SelectionChanged handler.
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

            foreach (RibbonDropDown dd in dropDownGpibContecBoardIds)
            {
                dd.SelectionChanged += new RibbonControlEventHandler(this.dropDownGpibContecBoardIds_SelectionChanged);
            }

            // The Contec GPIB address drop-downs complete the GPIB set for each index.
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

            foreach (RibbonDropDown dd in dropDownGpibContecAddresss)
            {
                dd.SelectionChanged += new RibbonControlEventHandler(this.dropDownGpibContecAddress_SelectionChanged);
            }

            // The VISA boxes are containers only and are used for visibility and captions, with no
            // events.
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

            // The VISA address combo boxes share one TextChanged handler, so both typed and picked
            // addresses reach it.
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

            foreach (RibbonComboBox cb in comboBoxVisaAddresses)
            {
                cb.TextChanged += new RibbonControlEventHandler(this.comboBoxVisaAddress_TextChanged);
            }

            // The VISA update buttons share one Click handler, like the com port update buttons.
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

            foreach (RibbonButton bt in buttonVisaAddressUpdates)
            {
                bt.Click += new RibbonControlEventHandler(this.buttonVisaAddressUpdate_Click);
            }

            // The virtual-command buttons are the last per-interface list; they are shown only for
            // the VIRTUAL type.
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

            // The Tag counter starts at 1, so the tags are 1-based, unlike the 0-based list index.
            int tg = 1;
            foreach (RibbonButton bt in buttonVirtualCommands)
            {
                // The post-increment stores the current value and then increases it.
                // buttonVirtualCommand1 gets Tag 1 and buttonVirtualCommand12 gets Tag 12, so the
                // shared handler can read the group from the Tag.
                bt.Tag = tg++;
                bt.Click += new RibbonControlEventHandler(this.buttonVirtualCommand_Click);
            }
        }

        /// <summary>
        /// Sets Visible on every setting control of the group at index ifid. Each control is shown
        /// only when the selected type equals its own type, so at most one type's set is visible at
        /// a time. Index 0 (the not-used entry) or any index that matches none of the listed types
        /// hides them all.
        /// </summary>
        private void UpdateInterfaceVisible(int ifid)               //インターフェースのタイプによって表示非表示を切替え     
        {
            // The selected item index is cast straight to the enum, which relies on the items
            // following InterfaceString order. For example, if GPIB_NI is selected, only the two
            // NI drop-downs below are left visible.
            INTERFACE_TYPE ift = (INTERFACE_TYPE)((RibbonDropDown)dropDownInterfaces[ifid]).SelectedItemIndex;

            ((RibbonBox)boxRsPorts[ifid]).Visible = (ift == INTERFACE_TYPE.RS_USB);                                           //RSポートボックス
            ((RibbonDropDown)dropDownRsComports[ifid]).Visible = (ift == INTERFACE_TYPE.RS_USB);                                   //RSポートドロップダウン
            ((RibbonButton)buttonRsComportUpdates[ifid]).Visible = (ift == INTERFACE_TYPE.RS_USB);                               //RSポート更新ボタン
            ((RibbonComboBox)comboBoxRsSpeeds[ifid]).Visible = (ift == INTERFACE_TYPE.RS_USB);                                     //RSポート速度コンボボックス

            ((RibbonEditBox)editBoxLanIps[ifid]).Visible = (ift == INTERFACE_TYPE.LAN);                                           //LAN IP
            ((RibbonEditBox)editBoxLanPorts[ifid]).Visible = (ift == INTERFACE_TYPE.LAN);                                         //LAN ポート

            ((RibbonDropDown)dropDownGpibNiBoardIds[ifid]).Visible = (ift == INTERFACE_TYPE.GPIB_NI);                              //GPIB NI Board ID
            ((RibbonDropDown)dropDownGpibNiAddresss[ifid]).Visible = (ift == INTERFACE_TYPE.GPIB_NI);                              //GPIB NI アドレス

            ((RibbonDropDown)dropDownGpibContecBoardIds[ifid]).Visible = (ift == INTERFACE_TYPE.GPIB_CONTEC);                      //GPIB Contec Board ID
            ((RibbonDropDown)dropDownGpibContecAddresss[ifid]).Visible = (ift == INTERFACE_TYPE.GPIB_CONTEC);                      //GPIB Contec アドレス

            ((RibbonBox)boxVisaAddresses[ifid]).Visible = (ift == INTERFACE_TYPE.VISA);                                       //VISA アドレスボックス
            ((RibbonComboBox)comboBoxVisaAddresses[ifid]).Visible = (ift == INTERFACE_TYPE.VISA);                                  //VISA アドレスコンボボックス
            ((RibbonButton)buttonVisaAddressUpdates[ifid]).Visible = (ift == INTERFACE_TYPE.VISA);                               //VISA アドレス更新ボタン

            ((RibbonButton)buttonVirtualCommands[ifid]).Visible = (ift == INTERFACE_TYPE.VIRTUAL);                               //仮想インターフェースパターンボタン
        }

        /// <summary>
        /// Refreshes visibility for every interface group, for example after selections or
        /// resources have been set for all of them at once.
        /// </summary>
        private void UpdateInterfaceVisibleAll()            //インターフェース表示非表示を更新
        {
            foreach (RibbonDropDown dd in dropDownInterfaces)
            {
                // IndexOf returns the drop-down's own position, because each drop-down is added
                // once. This gives the same ifid as a counter would; if a drop-down were listed
                // twice, IndexOf would return its first position both times.
                int ifid = dropDownInterfaces.IndexOf(dd);
                UpdateInterfaceVisible(ifid);
            }
        }
    }
}
