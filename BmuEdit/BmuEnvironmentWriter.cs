using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BmuEdit
{
	public class BmuEnvironmentWriter
	{
		public event ProgressReportCallback		ProgressMade;
		public event InteractionRequestCallback	InteractionRequired;
		public event StatusMessageCallback		NewOperationName;

		public BmuItemEnvironment	Environment;
		public BmuConnection		Connection;

		public BmuEnvironmentWriter()
		{
			ruleOverrides[1] = RuleVariableOverrideV1;
			ruleOverrides[2] = RuleVariableOverrideV2;
			ruleOverrides[3] = RuleVariableOverrideV1;
			ruleOverrides[4] = RuleVariableOverrideV2;
			ruleOverrides[5] = RuleVariableOverrideV2;
			ruleOverrides[6] = RuleVariableOverrideV1;
			ruleOverrides[7] = RuleVariableOverrideV2;
			ruleOverrides[8] = RuleVariableOverrideV2;

			//Rule variables for primary header
			servoEnabledVarMapV1["Fuel1Valve"]			= "vServoEnabledFuel1Valve";
			servoEnabledVarMapV1["Fuel2Valve"]			= "vServoEnabledFuel2Valve";
			servoEnabledVarMapV1["Fuel3Valve"]			= "vServoEnabledFuel3Valve";
			servoEnabledVarMapV1["Fuel1or2Valve"]		= "vServoEnabledFuel1Or2Valve";
			servoEnabledVarMapV1["FDDamper"]			= "vServoEnabledFDDamper";
			servoEnabledVarMapV1["Aux"]					= "vServoEnabledAux";
			servoEnabledVarMapV1["FGR"]					= "vServoEnabledFGRDamper";
			servoEnabledVarMapV1["LinkTrim"]			= "vServoEnabledLinkTrim";
			servoEnabledVarMapV1["Jackshaft"]			= "vServoEnabledJackshaft";
			servoEnabledVarMapV1["DraftDamper"]			= "vServoEnabledDraftDamper";
			servoEnabledVarMapV1["FeedwaterValve"]		= "vServoEnabledFeedwaterValve";
			servoEnabledVarMapV1["HWSValve"]			= "vServoEnabledHWSValve";
			servoEnabledVarMapV1["HWRBValve"]			= "vServoEnabledHWRBValve";

			//Rule variables for secondary header
			servoEnabledVarMapV2["Fuel1Valve"]			= "vServoEnabledFuel1Valve";
			servoEnabledVarMapV2["Fuel2Valve"]			= "vServoEnabledFuel2Valve";
			servoEnabledVarMapV2["Fuel3Valve"]			= "vServoEnabledFuel3Valve";
			servoEnabledVarMapV2["Fuel1or2Valve"]		= "vServoEnabledFuel1Or2Valve";
			servoEnabledVarMapV2["FDDamper"]			= "vServoEnabledFDDamper";
			servoEnabledVarMapV2["Aux"]					= "vServoEnabledAux";
			servoEnabledVarMapV2["FGR"]					= "vServoEnabledFGRDamper";
			servoEnabledVarMapV2["LinkTrim"]			= "vServoEnabledLinkTrim";
			servoEnabledVarMapV2["Jackshaft"]			= "vServoEnabledJackshaft";
			servoEnabledVarMapV2["DraftDamper"]			= "vServoEnabledDraftDamper";
			servoEnabledVarMapV2["FeedwaterValve"]		= "vServoEnabledFeedwaterValve";
			servoEnabledVarMapV2["AtomizingValve"]		= "vServoEnabledAtomizingValve";
			servoEnabledVarMapV2["Aux2"]				= "vServoEnabledAux2";
		}

		delegate List<BmuItem> RuleVariableOverrider(BmuItemEnvironment env);
		Dictionary<int, RuleVariableOverrider> ruleOverrides = new Dictionary<int, RuleVariableOverrider>();

		List<BmuItem> ServoFunctionVarOverride(BmuItemEnvironment env, Dictionary<string, string> servoEnabledVarMap)
		{
			List<BmuItem> ret = new List<BmuItem>();
			Dictionary<string, bool> enabledServos = new Dictionary<string,bool>();
			BmuItemUINT8 pServoFunction = (BmuItemUINT8)env.GetItem("pServoFunction");
			BmuEnumGroup servoFunctionEnumGroup = env.ItemDef.GetEnumGroup( pServoFunction.EnumGroupName );

			for(int i=0; i<pServoFunction.ValueCount; i++)
				enabledServos[servoFunctionEnumGroup.GetEnum( pServoFunction.GetRawValue(i) ).Name] = true;

			foreach(string enumName in servoEnabledVarMap.Keys)
			{
				BmuItemBit newVar = (BmuItemBit)env.ItemDef.GetNewItem(servoEnabledVarMap[enumName]);
				if(enabledServos.ContainsKey(enumName))
					newVar.SetRawValue(0, 1);
				else
					newVar.SetRawValue(0, 0);

				ret.Add(newVar);
			}

			return ret;
		}

		List<BmuItem> RuleVariableOverrideV1(BmuItemEnvironment env)
		{
			return ServoFunctionVarOverride(env, servoEnabledVarMapV1);
		}
		List<BmuItem> RuleVariableOverrideV2(BmuItemEnvironment env)
		{
			return ServoFunctionVarOverride(env, servoEnabledVarMapV2);
		}

		Dictionary<string, string> servoEnabledVarMapV1
			= new Dictionary<string, string>();

		Dictionary<string, string> servoEnabledVarMapV2
			= new Dictionary<string, string>();

		//The intent of this function is to take an entire environment and write it to a BMU.  Except it doesn't write bootstrap stuff.  At all.
		//Or the curve select.
		public void WriteEnvironmentToBmu()
		{
			BmuItemDef itemDef = Environment.ItemDef;

			BmuItem writeEnabled = itemDef.GetItem(itemDef.UsbWriteEnableName);
			BmuItem curveLocked	 = itemDef.GetItem(itemDef.CurveLockName);

			//Check BMU Security Level
			Dictionary<string, bool> itemsToRead = new Dictionary<string, bool>();
			int bmuSecurityLevel = (int)Connection.SecurityLevel;
			if(bmuSecurityLevel < writeEnabled.SecurityLevel)
				throw new BmuConnectionException("Insufficient security level on BMU");
			if(itemDef.Version != Connection.ItemDef.Version)
				throw new BmuConnectionException(string.Format("Can't write items of version {0} to BMU version {1}", itemDef.ReleaseName, Connection.ItemDef.ReleaseName));

			foreach(BmuItem item in itemDef.GetAllItems())
			{
				if(item.Persistent)						//If one of the items we want to change
				{										//is "persistent"
					itemsToRead[item.Name] = true;		//We need it
					//Add all dependent items
					foreach(string depItem in item.Rule.GetReferencedItems())
						itemsToRead[depItem] = true;
				}
			}

			NewOperationName("Reading current BMU data");

			//Read out everything we might have to change...
			BmuItemEnvironment origEnv = BmuOp.ReadEnvironmentFromBmu(itemsToRead.Keys, Connection, ProgressMade);
			BmuItemEnvironment undo = new BmuItemEnvironment(itemDef);
			foreach(BmuItem item in origEnv.GetAllItems())
			{
				if(item.Persistent)					//If one of the items we want to change
					undo.PutItem(item.Copy());		//We care enough to make a backup
			}

			//If there are any interconnected items in the environment, only switch out those that have changed
			List<BmuItem> itemsToWriteAll = new List<BmuItem>();
			foreach(BmuItem item in Environment.GetAllItems())
			{
				if(!item.NoWrite && !item.Equals(undo.GetItem(item.Name)))
				{
					itemsToWriteAll.Add(item);
				}
			}

			//Go through item list, removing and making a note of writes that we can't perform due to security level
			List<BmuItem> itemsToSkip = new List<BmuItem>();
			List<BmuItem> remainingItems = new List<BmuItem>();
			List<string> itemDescriptions;

			int retval = 0;
			bool switchNeeded = false;

			do
			{
				remainingItems.Clear();
				itemsToSkip.Clear();
				Dictionary<string, bool> skippedNames = new Dictionary<string, bool>();

				retval = 0;
				switchNeeded = false;

				bmuSecurityLevel = (int)Connection.SecurityLevel;
				foreach(BmuItem item in itemsToWriteAll)
				{
					if(item.SecurityLevel > bmuSecurityLevel)
					{
						itemsToSkip.Add(item);
						skippedNames[item.Name] = true;
					}
					else if(item.Switched)
					{
						switchNeeded = true;
					}
				}

				if(switchNeeded && bmuSecurityLevel < curveLocked.SecurityLevel)
				{
					foreach(BmuItem item in itemsToWriteAll)
					{
						if(item.Switched && !skippedNames.ContainsKey(item.Name))
						{
							itemsToSkip.Add(item);
							skippedNames[item.Name] = true;
						}
					}
				}

				foreach(BmuItem item in itemsToWriteAll)
				{
					if(!skippedNames.ContainsKey(item.Name))
						remainingItems.Add(item);
				}

				if(itemsToSkip.Count > 0)
				{
					itemDescriptions = new List<string>();
					foreach(BmuItem item in itemsToSkip)
						itemDescriptions.Add(item.GetDescriptionDisplayString());

					retval = InteractionRequired(
						"Insufficient security level",
						"The security level on the BMU is not high enough to write the following items.  They will not be written successfully.\n" + string.Join("\n", itemDescriptions.ToArray()),
						new string[] {"&Cancel write attempt", "Check security level &again", "&Skip these items"},
						1);

					if(retval == 0) //Cancel
						return;
				}
			}
				while(retval == 1);		//"Check security level again" Note that this is how "Continue" is numbered now

			//Set the rule variables up correctly
			origEnv.PutItems(remainingItems, BmuOp.NullProgressCallback);
			origEnv.PutItems(ruleOverrides[itemDef.Version].Invoke(Environment), BmuOp.NullProgressCallback);

			List<string> rulesBroken = new List<string>(RulesEngine.CheckRules(origEnv.GetAllItems()));
			if(rulesBroken.Count > 0)
			{
				retval = InteractionRequired(
						"Write violates rules",
						"The write you are attempting to perform will violate some rules on the BMU.  If you proceed, the BMU will not be able to leave Standby.  Write anyway?\n\n" + string.Join("\n", rulesBroken.ToArray()),
						new string[] {"&Yes", "&No"},
						0);

				if(retval == 1) // Selected "No"
					return;
			}

			Exception writeException = null;						//Will be non-null if there was an exception during any of the writes
			List<string> failedWrites	= new List<string>();		//List of writes that didn't take correctly

			bool undoInsteadOfIgnore;								//Did the user select undo instead of ignore or redo?
			bool retryWrite;

			do
			{
				undoInsteadOfIgnore = false;
				retryWrite = false;

				WriteWithReadback(remainingItems, out writeException, out failedWrites);

				//If there were any failures do something
				if(writeException != null || failedWrites.Count > 0)
				{
					int selection = 0;
					string[] options = {"Try Entire Write &Again", "&Undo The Entire Write", "&Ignore And Continue"};

					if(writeException != null)
					{
						selection = InteractionRequired(
							"Error while writing",
							"An error was encounted while writing to the BMU.",
							options,
							0);
					}
					else if(failedWrites.Count > 0)
					{
						List<string> failedNames = new List<string>();
						foreach(string name in failedWrites)
						{
							failedNames.Add( itemDef.GetItem(name).GetDescriptionDisplayString() );
						}

						selection = InteractionRequired(
							"Some items not written successfully",
							"The following items failed to write successfully.\n" + string.Join("\n", failedNames.ToArray()),
							options,
							0);
					}

					if(selection == 0)		//Retry
						retryWrite = true;
					else if(selection == 1)	//Undo
						undoInsteadOfIgnore = true;
					else					//Ignore
						return;				//We're done
				}
			}
			while(retryWrite);

			//If the user requested an undo, let's go for it
			if(undoInsteadOfIgnore)
			{
				List<string> undoList = new List<string>();

				foreach(BmuItem item in remainingItems)
				{
					if(failedWrites.IndexOf(item.Name) == -1)		//Just write the items that succeeded
						undoList.Add(item.Name);
				}

				retryWrite = true;
				while(retryWrite)
				{
					retryWrite = false;
					remainingItems.Clear();
					remainingItems.AddRange( undo.GetItems(undoList, BmuOp.NullProgressCallback) );
					NewOperationName("Restoring original data");
					WriteWithReadback(remainingItems, out writeException, out undoList);

					if(writeException != null || undoList.Count > 0)
					{
						int selection = 0;
						string[] options = {"&Yes", "&No"};

						if(writeException != null)
						{
							selection = InteractionRequired(
								"Error while restoring",
								"An error was encountered while restoring the backup file.  Would you like to try again?",
								options,
								0);
						}
						else if(undoList.Count > 0)
						{
							selection = InteractionRequired(
								"Some items not restored successfully",
								"The following items failed to restore successfully.  Would you like to try again?\n" + string.Join("\n", undoList.ToArray()),
								options,
								0);
						}

						if(selection == 0)		//Retry
							retryWrite = true;
					}
					else
					{
						InteractionRequired("Restore complete", "Restore completed successfully", new string[] {"&OK"}, 0);
					}
				}
			}
		}

		//This is a convenience function that takes a set of items, writes them to the BMU, and then reads them back.
		//Additionally, it keeps track of whether there were any exceptions (and which ones they were) during the write, and
		//whether the items read back all succeeded.
		private void WriteWithReadback(List<BmuItem> toWrite, out Exception writeException, out List<string> failedWrites)
		{
			failedWrites = new List<string>();
			writeException = null;

			try
			{
				NewOperationName("Writing new data to BMU");
				Connection.PutItems(toWrite, ProgressMade);

				List<string> namesWritten = new List<string>();
				Dictionary<string,BmuItem> compareMap = new Dictionary<string,BmuItem>();
				foreach(BmuItem item in toWrite) {
					namesWritten.Add(item.Name);
					compareMap[item.Name] = item;
				}

				NewOperationName("Checking for successful write");
				IEnumerable<BmuItem> readbackData = Connection.GetItems(namesWritten, ProgressMade);
				foreach(BmuItem found in readbackData)
				{
					if(!found.Equals(compareMap[found.Name]))
						failedWrites.Add(found.Name);
				}
			}
			catch(Exception e)
			{
				writeException = e;
			}
		}
	}
}
