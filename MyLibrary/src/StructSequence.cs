/*
 * Converts a FileSequence into the fixed-layout stSequenceData that the driver sends to the
 * device, and supplies dropdown lists for the voltage and current range properties. The
 * constructor walks the items in order and turns each Constant task into an stTaskConstant,
 * mapping its strings to list indexes. It then marshals that task into a 1024-byte slot of sTasks.
 * Cutoff and sampling strings are parsed by splitting them on spaces, and next-task choices become
 * task positions.
 */
using System;
using System.ComponentModel;

namespace MyLibrary
{
	/// <summary>
	/// 다른 장비로 전송시키기 위한 Sequence 
	/// </summary>
	public class StructSequence
	{
		/// <summary>
		/// 시퀀스 바이트 배열
		/// </summary>
		public stSequenceData sSequenceData;
		// 현재 사용가능한 전압 범위 배열
		private string [] m_strRangeVoltageList = {"10V", "1V"};
		// 현재 사용가능한 전류 범위 배열
		private string [] m_strRangeCurrentList = {"2A", "200mA", "20mA", "2mA", "200uA", "20uA", "2uA"};
		// Initial Reference 배열
		private string[] m_strRefList1 = {"Zero", "Last"};
		private string[] m_strRefList2 = {"Eref", "Eoc", "Last"};

		public StructSequence(FileSequence fileSequence)
		{
			// The count is cast to byte, so 300 items would record 44, and more than 100 items
			// fails at sTasks[i] with an index exception.
			sSequenceData.sSeqHeader.taskCount = (byte)fileSequence.Items.Count;
			sSequenceData.sTasks = new stTaskByteArray[100];
			for (int i = 0; i < fileSequence.Items.Count; i++)
			{
				// Every item must be a Sequence, or this cast throws.
				Sequence item = (Sequence)fileSequence.Items[i];
				switch (item.SClass)
				{
					case Sequence.Class_Type.Task:
						switch (item.TypeIndex)
						{
							// Only TypeIndex 0 is converted; other tasks and all Technique items
							// leave their sTasks entry with a null taskData.
							case 0:		// Constant 태스크
								Task_Constant task = (Task_Constant)item;
								stTaskConstant taskByte = new stTaskConstant();
								// Task 헤더 변환
								taskByte.sTaskHeader.index = (byte)task.ItemIndex;
								taskByte.sTaskHeader.taskClass = (byte)task.SClass;
								taskByte.sTaskHeader.taskType = (byte)task.TypeIndex;
								// Task 설정 변환
								taskByte.type = (byte)task.Type;
								taskByte.mode = (byte)task.Mode;
								taskByte.autoRange = task.Auto ? (byte)1 : (byte)0;
								// A string not found in the list yields -1, which the byte cast
								// stores as 255.
								taskByte.vRangeIdx = (byte)FindOneIndexInArray(task.voltRangeList, task.Voltage);
								taskByte.iRangeIdx = (byte)FindOneIndexInArray(task.currRangeList, task.Current);
								taskByte.initRefIdx = (byte)FindOneIndexInArray(task.initRefList, task.Reference);
								taskByte.initValue = task.Value;

								// Each Constant task carries five cutoff slots and two sampling
								// slots, filled from its five and two descriptor strings.
								taskByte.sCutOffCond = new stCutOffCondition[5];
								taskByte.sSampCond = new stSamplingCondition[2];
								// Cutoff 변환
								ConditionDescriptorToData(task.ItemIndex, ref taskByte.sCutOffCond[0], task.CutOffItem1);
								ConditionDescriptorToData(task.ItemIndex, ref taskByte.sCutOffCond[1], task.CutOffItem2);
								ConditionDescriptorToData(task.ItemIndex, ref taskByte.sCutOffCond[2], task.CutOffItem3);
								ConditionDescriptorToData(task.ItemIndex, ref taskByte.sCutOffCond[3], task.CutOffItem4);
								ConditionDescriptorToData(task.ItemIndex, ref taskByte.sCutOffCond[4], task.CutOffItem5);
								// Sampling 변환
								SamplingDescriptorToData(ref taskByte.sSampCond[0], task.SamplingItem1);
								SamplingDescriptorToData(ref taskByte.sSampCond[1], task.SamplingItem2);
								
								// sizeof(int) * 256 is 1024 bytes, the same size as the TechPacket
								// buffer that TECH_SetSeqData copies taskData into.
								sSequenceData.sTasks[i].taskData = new byte [sizeof(int) * 256];

								(new MyLib()).StructureToByteArray(taskByte, sSequenceData.sTasks[i].taskData);
								break;
							default:
								break;
						}
						break;
					case Sequence.Class_Type.Technique:
						break;
					default:
						break;
				}
			}
		}

		#region private 함수
		// 배열에서 특정 문자열의 인덱스 검색 함수
		private int FindOneIndexInArray(string[] source, string dest)
		{
			// Matching is exact and case-sensitive, the first match wins, and -1 means not found.
			int ret = -1;
			for (int i = 0; i < source.Length; i++)
			{
				if (source[i] == dest)
				{
					ret = i;
					break;
				}
			}
			return ret;
		}

		// Cutoff Next 나 Sampling Next 처리 함수
		private int FindNextIndex(int currentIdx, int nextIdx)
		{
			int ret = -1;
			// Values 0 to 3 map through NEXT_TYPE to a position relative to currentIdx, so
			// NEXT_PREV at task 0 gives -1.
			if (nextIdx >= 0 && nextIdx <= 3)
			{
				switch (nextIdx)
				{
					case (int)NEXT_TYPE.NEXT_NEXT:
						ret = currentIdx + 1;
						break;
					case (int)NEXT_TYPE.NEXT_PREV:
						ret = currentIdx - 1;
						break;
					case (int)NEXT_TYPE.NEXT_SELF:
						ret = currentIdx;
						break;
					case (int)NEXT_TYPE.NEXT_ABORT:
						ret = -1;
						break;
					default:
						break;
				}
			}
			// 4 ~ 
			if (nextIdx > (int)NEXT_TYPE.NEXT_ABORT)
			{
				// Entries past NEXT_ABORT in the next list name a task directly: the first maps to
				// position 0, the second to 1, and so on.
				ret = nextIdx - (int)NEXT_TYPE.NEXT_ABORT - 1;
			}

			return ret;
		}

		// cutoff 디스크립터를 cond 값으로 변환
		private void ConditionDescriptorToData(int index, ref stCutOffCondition sData, string descriptor)
		{
			// Only exactly seven space-separated tokens are decoded, with tokens 1, 2, 3 and 6
			// giving the item, operator, value and next target. Fewer tokens set itemIndex 0 only,
			// and more tokens leave sData unchanged.
			string[] descArray = descriptor.Split(' ');
			switch (descArray.Length)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
					sData.itemIndex = 0;
					break;
				case 7:
					sData.itemIndex = (byte)FindOneIndexInArray(DeviceDefine.condItemList, descArray[1]);
					sData.opIndex = (byte)FindOneIndexInArray(DeviceDefine.opList, descArray[2]);
					sData.value = Convert.ToDouble(descArray[3]);
					int nextIdx = FindOneIndexInArray(DeviceDefine.nextList, descArray[6]);
					// A -1 result, such as a previous step at task 0, is stored as 255.
					sData.nextIndex = (byte)FindNextIndex(index, nextIdx);
					break;
				default:
					break;
			}
		}

		// Sampling 디스크립터를 cond 값으로 변환
		private void SamplingDescriptorToData(ref stSamplingCondition sData, string descriptor)
		{
			// Sampling descriptors need exactly four tokens, with tokens 1 to 3 giving the item,
			// operator and value, and the same fallbacks as cutoff descriptors.
			string[] descArray = descriptor.Split(' ');
			switch (descArray.Length)
			{
				case 0:
				case 1:
				case 2:
				case 3:
					sData.itemIndex = 0;
					break;
				case 4:
					sData.itemIndex = (byte)FindOneIndexInArray(DeviceDefine.sampItemList, descArray[1]);
					sData.opIndex = (byte)FindOneIndexInArray(DeviceDefine.opList, descArray[2]);
					sData.value = Convert.ToDouble(descArray[3]);
					break;

				default:
					break;
			}
		}

		#endregion
	}

	public class RangeVoltageConverter : StringConverter
	{
		/// <summary>
		/// Returning true here and from GetStandardValuesExclusive makes a property grid show a
		/// dropdown that accepts only the listed voltage ranges.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		// 현재 사용가능한 전압범위 반환 
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(Sequence.staticVoltRangeList);
		}
	}

	/// <summary>
	/// Gives the same exclusive dropdown, fed from Sequence.staticCurrRangeList on each call.
	/// </summary>
	public class RangeCurrentConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		// 현재 사용가능한 전류범위 반환
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(Sequence.staticCurrRangeList);
		}
	}
}
