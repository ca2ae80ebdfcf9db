/*
 * Packs multiplayer messages into a shared PacketWriter and unpacks them from a shared
 * PacketReader, squeezing values into as few bytes as possible. Each Write method appends a
 * message-type byte and then its fields. The matching Read method consumes the fields in the same
 * order after the caller has already read the type byte through a ReadMessage_MessageType
 * overload, so writer and reader layouts must change together. The start-game message goes through
 * a separate 4-byte buffer sent with reliable delivery. Private helpers turn positions into 15-bit
 * fixed point plus a flag bit, angles into one byte, and booleans into spare high bits of the type
 * and frame-number fields.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using LanmeLin;
using GameStateManagement;

namespace ZombieDeathQuota
{
    public class PacketMessenger
    {
        /// <summary>
        /// Write methods append to this writer; the contents go out when SendNetworkDataNow is
        /// called, so several messages can be batched into one send.
        /// </summary>
        public PacketWriter packetWriter;
        public PacketReader packetReader;
        
        /// <summary>
        /// The layout is byte 0 for the message type and bytes 1..3 for payload, and it is sent
        /// whole regardless of how many payload bytes are meaningful.
        /// </summary>
        private byte[] reliableDataBuffer;
        private const int reliableDataBufferSize = 0x4;

        /************************************************************************/
        //      
        //      Public Methods
        //
        /************************************************************************/

        /*
         *  Constructor
        */
        public PacketMessenger()
        {
            packetWriter = new PacketWriter();
            packetReader = new PacketReader();
            reliableDataBuffer = new byte[reliableDataBufferSize];

        }



        /************************************************************************************/
        //      
        //      Packet Writing Methods
        //
        /************************************************************************************/


       /*
        * Synchronization of Clocks
       */

        public MultiplayerMessageType ReadMessage_MessageType()
        {
            // Zero and anything at or above MessageCount are mapped to Invalid, so a corrupt or
            // unknown byte cannot become an out-of-range enum value.
            int byte_message_type = packetReader.ReadByte();

            if ( byte_message_type <= 0 || byte_message_type >= (int)MultiplayerMessageType.MessageCount)
                byte_message_type = (int)MultiplayerMessageType.Invalid;

            return (MultiplayerMessageType)byte_message_type;
        }

        public MultiplayerMessageType ReadMessage_MessageType( ref bool is_alive, ref bool is_on_map)
        {
            // This overload is for messages whose type byte also carries the alive and on-map
            // flags in its top two bits.
            byte byte_message_type_and_flags = packetReader.ReadByte();

            return Decode_MessageTypeWithFlags(byte_message_type_and_flags, out is_alive, out is_on_map);
        }
        
        internal void WriteMessage_Synchronize(
            uint our_current_time_val_OurTime, 
            uint time_they_requested_the_sync_TheirTime, 
            short number_of_bounces) {

            // The message totals 11 bytes: 1 type byte, two 4-byte times and a 2-byte bounce
            // count.
            packetWriter.Write( (byte)MultiplayerMessageType.SynchronizeClockTime);     // 1 byte

            packetWriter.Write(our_current_time_val_OurTime);                  // 4 bytes
            packetWriter.Write(time_they_requested_the_sync_TheirTime);    // 4 bytes
            packetWriter.Write(number_of_bounces);                                      // 2 bytes
        }   // end func


        public void ReadMessage_Synchronize(
            NetworkGamer sender)
        {
            // All fields are read before the sender lookup, so the reader's position stays correct
            // even when the message is dropped for an unknown sender.
            uint our_current_time_val_OurTime =   packetReader.ReadUInt32();
            uint time_they_requested_the_sync_TheirTime = packetReader.ReadUInt32();
            short number_of_bounces = packetReader.ReadInt16();


            SessionMember sending_member = OnlineMultiplayerManager.GetSessionMember(sender);

            if (sending_member == null) return;

            sending_member.ReceiveSynchronizationMessage( 
                our_current_time_val_OurTime, 
                time_they_requested_the_sync_TheirTime, 
                number_of_bounces);
           
        }            

        /*
         *  Lobby Menu
        */
        internal void WriteMessage_LobbyMenu(
            uint time_val, 
            int menu_index, 
            int menu_item_index) 
        {

            // The menu indices are truncated to a byte, so values above 255 wrap; for example, 260
            // arrives as 4.
            packetWriter.Write((byte)MultiplayerMessageType.LobbyMenu);     // 1 byte

            packetWriter.Write(time_val);                            // 4 bytes
            packetWriter.Write((byte)menu_index);                           // 1 byte
            packetWriter.Write((byte)menu_item_index);                      // 1 byte

        }  

        public void ReadMessage_LobbyMenu()
        {
            // The reads follow the writer's order of a 4-byte time and then two single bytes.
            uint time_val = packetReader.ReadUInt32();
            int menu_index =      packetReader.ReadByte();
            int menu_item_index = packetReader.ReadByte();

            // inform the lobby of this menu indicies
            ScreenManager.SendMessage_LobbyScreen_MenuMessage(
                menu_index, 
                menu_item_index);

        }            


        /*
         * Character Movement Data
        */
        // from a Character object
        public void WriteMessage_CharacterMovementData(
            Vector3 position,
            float head_heading,
            bool is_alive,
            bool is_on_map,
            bool is_invincible,
            bool was_hit_this_frame,
            bool is_firing,         /* Weapon Fired */
            bool did_hit_opponent,
            int hit_opponent_id,
            int score_kills,
            int score_captures,
            int gameplay_frame_number,
            bool are_we_dieing,
            int id_of_killer_if_dieing,
            int current_death_count,
            int player_health,
            bool frame_number_extra_flag1,
            bool frame_number_extra_flag2 )
        {


            // The dying check comes second, so it overrides the hitting type when both are true.
            MultiplayerMessageType message_type = MultiplayerMessageType.MovementData;

            if ( did_hit_opponent ) 
                message_type = MultiplayerMessageType.MovementData_HittingOnePlayer;
            if ( are_we_dieing )
                message_type = MultiplayerMessageType.MovementData_Dieing;

            // The type byte carries is_alive in bit 7 and is_on_map in bit 6, leaving the low six
            // bits for the enum.
            packetWriter.Write(
                Encode_MessageTypeWithFlags(
                    message_type,
                    is_alive,
                    is_on_map));                                        // 1 byte


            // The base message is 13 bytes: type 1, frame 2, position 6, heading 1, and kills,
            // captures and health 1 each.
            packetWriter.Write(         Encode_FrameCountAndFlags( 
                                            gameplay_frame_number, 
                                            frame_number_extra_flag1, 
                                            frame_number_extra_flag2)) ; // 2 bytes
           
            // Each coordinate rides with one boolean in its top bit: X carries invincibility, Y
            // carries hit this frame and Z carries firing.
            packetWriter.Write(         Encode_PositionFloatAndFlag(
                                            position.X, is_invincible));    // 2 bytes
            packetWriter.Write(         Encode_PositionFloatAndFlag(
                                            position.Y, was_hit_this_frame));  // 2 bytes
            packetWriter.Write(         Encode_PositionFloatAndFlag(
                                            position.Z, is_firing));         // 2 bytes
            packetWriter.Write(         Encode_RadiansToByte(head_heading));        // 1 bytes
            // The byte casts wrap rather than clamp in the default unchecked context; for example,
            // a kill score of 300 would arrive as 44.
            packetWriter.Write((byte)   score_kills);                               // 1 bytes
            packetWriter.Write((byte)   score_captures);                            // 1 bytes
            packetWriter.Write((byte)   player_health);                             // 1 byte
            
            // The optional bytes follow the fixed part, with the hit id first and then killer and
            // death count. They depend on the bool arguments, not on the chosen message type, so a
            // dying player who also hit someone writes all three.
            if (did_hit_opponent)
            {
                packetWriter.Write((byte)hit_opponent_id);                          // 1 byte
            
            }

            if ( are_we_dieing )
            {
                packetWriter.Write((byte)id_of_killer_if_dieing);               // 1 byte
                packetWriter.Write((byte)current_death_count);                           // 1 bytes
            }

        }   // end func

        
        // Update character from packet
        public void ReadMessage_CharacterMovementData(
            ref Vector3 position,
            ref float head_heading,
            ref bool is_invincible,
            ref bool was_hit_this_frame,
            ref bool is_firing,              
            bool did_we_hit_opponent,
            ref int hit_opponent1,
            ref int score_kills,
            ref int score_captures,
            bool are_we_dieing,
            ref int id_of_killer_if_dieing,
            ref int death_count,
            ref int gameplay_frame_number,
            ref bool fn_flag1,
            ref bool fn_flag2,
            ref int player_health)
        {


            // gameplay_frame_number
            ushort encoded_uint16_fn_and_flags = packetReader.ReadUInt16();
            // The type-and-flags byte must already have been consumed by the caller before this
            // method runs.
            gameplay_frame_number = Decode_FrameCountAndFlags( 
                encoded_uint16_fn_and_flags, 
                out fn_flag1, 
                out fn_flag2);


            // position.X and is_invincible
            ushort encoded_uint16_position_x_and_flag = 0;
            encoded_uint16_position_x_and_flag =      packetReader.ReadUInt16();
            position.X = Decode_PositionFloatAndFlagUShort_To_Float(encoded_uint16_position_x_and_flag);
            is_invincible = Decode_PositionFloatAndFlagUShort_To_Flag(encoded_uint16_position_x_and_flag);


            // position.Y and was_hit_this_frame
            encoded_uint16_position_x_and_flag = packetReader.ReadUInt16();
            position.Y = Decode_PositionFloatAndFlagUShort_To_Float(encoded_uint16_position_x_and_flag);
            was_hit_this_frame = Decode_PositionFloatAndFlagUShort_To_Flag(encoded_uint16_position_x_and_flag);


            // position.Z and is_firing
            encoded_uint16_position_x_and_flag = packetReader.ReadUInt16();            
            position.Z = Decode_PositionFloatAndFlagUShort_To_Float(encoded_uint16_position_x_and_flag);
            is_firing = Decode_PositionFloatAndFlagUShort_To_Flag(encoded_uint16_position_x_and_flag);


            // head_heading
            head_heading = Decode_ByteToRadians(packetReader.ReadByte());


            // score and scores and player_health
            score_kills = packetReader.ReadByte();
            score_captures = packetReader.ReadByte();
            player_health = packetReader.ReadByte();


            // hit_opponent_id
            if ( did_we_hit_opponent ) {
                // The two bool arguments must match exactly what the writer used. Otherwise the
                // optional bytes are read out of step, along with everything after them in the
                // packet.
                hit_opponent1 = packetReader.ReadByte();
            }

            // id_of_killer_if_dieing/deathcount
            if ( are_we_dieing ) {
                id_of_killer_if_dieing = packetReader.ReadByte();
                death_count = packetReader.ReadByte();
            }



        }   // end func



        /*
         *  Online World State
        */
        public void WriteMessage_WorldState(
            )
        {

            // Every value is fixed, giving 21 bytes: a 1-byte type, an 8-byte long and twelve
            // single bytes.
            byte byte_message_type = 10;
            long long_time_val = 0;
            byte gameplay_scene = 0;
            byte gameMode = 0;
            byte world_is_explosion_active = 0;
            byte world_etm = 0;
            byte ourGameWin_if0_weAreWinning_if1_otherPlayerWinning_if2 = 0;
            byte TimerMode = 0;
            byte r_disableBreak = 0;
            byte r_drawTitle = 0;
            byte r_drawCubes = 0;
            byte snowAmbient = 0;
            byte forceAI = 0;
            byte zeroAI = 0;

            packetWriter.Write(byte_message_type);
            packetWriter.Write(long_time_val);
            packetWriter.Write(gameplay_scene);
            packetWriter.Write(gameMode);
            packetWriter.Write(world_is_explosion_active);
            packetWriter.Write(world_etm);
            packetWriter.Write(ourGameWin_if0_weAreWinning_if1_otherPlayerWinning_if2);
            packetWriter.Write(TimerMode);
            packetWriter.Write(r_disableBreak);
            packetWriter.Write(r_drawTitle);
            packetWriter.Write(r_drawCubes);
            packetWriter.Write(snowAmbient);
            packetWriter.Write(forceAI);
            packetWriter.Write(zeroAI); 
            


        }   // end func

        #region SendNetworkData

        /*
         *  Send Network Data, call this method after writing packets 
        */
        internal void SendNetworkDataNow(LocalNetworkGamer gamer)
        {

            // InOrder delivery may drop packets but does not deliver them out of order, which
            // suits per-frame state that is resent every update.
            const SendDataOptions send_options = SendDataOptions.InOrder;

            gamer.SendData(packetWriter, send_options);

        }


        public void SendNetworkDataNow(
            SessionMember local_session_member)
        {

            // If there is no member or no local gamer, the method does nothing. Any exception from
            // sending is swallowed, so a failed send is silent.
            if (local_session_member == null) return;
            if (local_session_member.localNetworkGamer == null) return;

            try
            {
                LocalNetworkGamer gamer = local_session_member.localNetworkGamer;

                SendNetworkDataNow(gamer);

            }
            catch { return; }

        }
        #endregion



        /*
         *  Reliable Messaging Methods
        */
        internal void SendNetworkDataNow_ReliableMessage_StartGame(LocalNetworkGamer gamer)
        {

            if (gamer == null) return;

            try
            {

                // The start-game data is built in the separate reliable buffer, not the packet
                // writer, so it does not mix with any state messages pending there.
                WriteReliableDataBuffer_StartGame(
                    MultiplayerMessageGameMode.Activate,
                    0);                     // irrelevant data

                // Reliable delivery guarantees arrival, unlike the in-order state packets.
                gamer.SendData(
                    reliableDataBuffer,
                    SendDataOptions.Reliable);       // we need a reliable message


            }
            catch { }

        }   // end func

        internal void Clear()
        {
            // Zeroes the four bytes of the reliable buffer.
            ClearReliableDataBuffer();
        }


        /************************************************************************************/
        //      
        //      Private Methods for Ractual Buffer Writing/Packaging
        //
        /************************************************************************************/

        /*
         *  Ractual Packing Methods
         *  
         *  Reliable Messaging Methods
        */
        private void ClearReliableDataBuffer()
        {
            for (int i = 0; i < reliableDataBuffer.Length; i++)
                reliableDataBuffer[i] = 0;

        }   // end func

        private void WriteReliableDataBuffer(
            MultiplayerMessageType message_type,
            byte b2,
            byte b3,
            byte b4)
        {

            // Only the low byte of the enum is kept.
            reliableDataBuffer[0] = (byte)message_type;

            reliableDataBuffer[1] = b2;
            reliableDataBuffer[2] = b3;
            reliableDataBuffer[3] = b4;

        }


        private void WriteReliableDataBuffer_StartGame(
            MultiplayerMessageGameMode game_type,
            int game_type_extra_info)
        {

            // The layout is type StartGameplay, then game type, then extra info, then a zero pad,
            // so it fills all four buffer bytes.
            WriteReliableDataBuffer(
                MultiplayerMessageType.StartGameplay,
                (byte)game_type,
                (byte)game_type_extra_info,
                0);

        }

        public void ReadMessage_StartGame(SessionMember local_session_member)
        {
            // Reads buffer bytes 1..3; byte 0, the type, was read by the caller. The extra-info
            // and pad bytes are read only to advance the reader.
            MultiplayerMessageGameMode game_type =
                (MultiplayerMessageGameMode)packetReader.ReadByte();

            byte game_type_extra_info = packetReader.ReadByte();

            byte unused = packetReader.ReadByte();

            ScreenManager.Communicate_AnyScreen_StartGame(local_session_member, game_type);

        }






        //******************** UTILITY ********************************        
        /****************************************************************/
        //
        //              No step by step code explanations provided
        //
        /****************************************************************/

        private void PackData_N()
        {
        }

        #region Ractual Encoding-Decoding Procedures
        private void ArithmeticEncode(ref int encoded, int valueRange, int value)
        {
            // Mixed-radix packing: each call multiplies by the value's range and adds the value.
            // Decoding therefore extracts values in reverse order. For example, pushing 3 with
            // range 5 and then 2 with range 4 gives 14, and decoding 14 with range 4 gives 2 and
            // leaves 3.
            encoded = encoded * valueRange;
            encoded = encoded + value;
        }


        private int ArithmeticDecode(ref int bitfield, int valueRange)
        {
            // The value must lie in 0..valueRange-1 when encoded for this remainder to recover it.
            int value = bitfield % valueRange;
            bitfield = bitfield / valueRange;
            return value;
        }

        private void AddToBitfield(ref int bitfield, int bitCount, int value)
        {
            // The value must fit in bitCount bits, because it is ORed in unmasked and any extra
            // bits would corrupt the previously added field.
            bitfield = bitfield << bitCount;
            bitfield = bitfield | value;
        }


        private int ReadFromBitfield(ref int bitfield, int bitCount)
        {
            // Subtraction binds tighter than &, so this masks the low bitCount bits. Like
            // ArithmeticDecode, it returns the last value added first.
            int rv = (bitfield & (1 << bitCount) - 1);
            bitfield = bitfield >> bitCount;
            return rv;
        }
        #endregion
        #region Encoding & Decoding Float Values

        private ushort Encode_FloatToHalfSingleToUShort(
           float f)
        {
            // XNA's HalfSingle stores the float as a 16-bit half-precision value, trading
            // precision for two bytes.
            HalfSingle h = new HalfSingle(f);

            return h.PackedValue;
        }
        private float Decode_UShortToFloat(
            ushort encoded_half_float)
        {
            HalfSingle h = new HalfSingle();
            // Setting PackedValue directly reinterprets the 16 bits as a half float before
            // widening it back to a float.
            h.PackedValue = encoded_half_float;
            return h.ToSingle();

        }


        private ushort Encode_PositionFloatAndFlag(           
            float float_minus_10_to_210,
            bool extra_flag)
        {

            const int MAX_INT_16 = 0x7FFF;

            // Maps the range -10..210 onto 0..32767, a scale of about 148.94 per unit. For
            // example, 100 gives (110 × 148.94) = 16383. Decoding gives about 99.997, so
            // resolution is about 0.0067 units.
            int encoded = (int)((float_minus_10_to_210 + 10) * (MAX_INT_16 / 220f));

            // Positions outside -10..210 are clamped, so -15 decodes as -10, which keeps the value
            // from reaching the flag bit.
            if ( encoded > MAX_INT_16 ) encoded = MAX_INT_16;
            else if (encoded < 0) encoded = 0;


            // add the extra flag as the top bit
            if ( extra_flag )
                encoded += 0x8000; // 32768



            // Bit 15 holds the flag and bits 0..14 hold the position.
            return (ushort)encoded;

        }

        private bool Decode_PositionFloatAndFlagUShort_To_Flag(
            ushort encoded_float_and_flag)
        {
            // extra flag is the top bit
            return ( 0 != (encoded_float_and_flag & 0x8000) );
        }

        private float Decode_PositionFloatAndFlagUShort_To_Float(
            ushort encoded_float_and_flag)
        {
            // throw out the flag
            encoded_float_and_flag &= 0b0111_1111_1111_1111;

            // The inverse scale of 220/32767 is followed by the -10 offset. A value of 0 decodes
            // to -10 and 32767 decodes to 210.
            float position_x = (encoded_float_and_flag) * (220f / 0x7FFF) - 10f;

            return position_x;
        }



        private byte Encode_RadiansToByte(
            float radians)
        {
            // The angle is wrapped to 0..1 and then quantised to one byte, a step of 2π/255, about
            // 0.025 radians.
            return Encode_FloatToByte(
                        Encode_WrapAngleTo0to1(radians));
        }

        private float Decode_ByteToRadians(
            byte b)
        {
            // For example, byte 191 gives 0.749. That is above 0.5, so it becomes (0.749 - 1) ×
            // 2π, about -1.576, close to the encoded -π/2.
            return Decode_UnWrapZeroToOneToRadians( 
                        Decode_ByteToFloat(b));
        }
        #endregion
        #region Cyclic Float Values



        /*
         * Take a float radians value and wrap its value to a 
         * 0 to 1 cyclic range, such that multiple full turns wrap around.
        */
        private float Encode_WrapAngleTo0to1(float radians)
        {
            radians /= MathHelper.TwoPi;
            // Subtracting the truncated part leaves a fraction in (-1, 1) carrying the sign. For
            // example, 3π gives 1.5 and then 0.5, while -π/2 gives -0.25.
            radians -= (int)radians;

            // Negative fractions are shifted up by one, so -0.25 becomes 0.75, which puts every
            // angle in 0..1.
            return radians < 0 ? radians + 1 : radians;
        }

        /*
         * Take an angle value between 0 and 1, and convert it to a -pi to pi value,
         * where values above 0.5 become negative angles
        */
        private float Decode_UnWrapZeroToOneToRadians(float zero_to_one)
        {
            // Values of 0.5 and below give 0..π, and those above give -π..0, so the decoded angle
            // lies in -π..π whatever turn count was encoded.
            return zero_to_one <= 0.5f ? 
                zero_to_one * MathHelper.TwoPi : 
                (zero_to_one - 1f) * MathHelper.TwoPi;
        }
        #endregion
        #region Encoding/Decoding ZeroToOne Floats

        /*
         *  Encode 0 to 1 float into a single byte
         */
        private byte Encode_FloatToByte(float zero_to_one)
        {

            // The cast truncates, so 0.75 × 255 = 191.25 becomes 191. The clamps below protect
            // against inputs outside 0..1.
            int encoded_int = (int)(zero_to_one * 0xFF);

            // ensure it's within range
            encoded_int = encoded_int < 0 ? 0 : encoded_int;
            encoded_int = encoded_int > 0xFF ? 0xFF : encoded_int;

            byte encoded_byte = (byte)encoded_int;

            return encoded_byte;

        }

        /*
         *  Takes a single byte and converts it into a 0 to 1 float value
         */
        private float Decode_ByteToFloat(byte b)
        {
            float f1 = b / (float)byte.MaxValue;
            return f1;
        }
        #endregion
        #region Encoding Message Type & Flags

        // Allow us to store data about whether the user is alive or 
        // not alive.. while keeping the packet size down

        // encode the value of the message enum as well as a flag of whether or not our character
        // is alive or dead
        private byte Encode_MessageTypeWithFlags(
            MultiplayerMessageType message,
            bool is_alive,
            bool is_on_map)
        {
            // Only enum values below 64 survive decoding, because bits 7 and 6 are overwritten by
            // the flags and stripped on read.
            byte message_enum_as_byte = (byte)message;

            // bit 8 is is_alive flag
            if (is_alive)
                message_enum_as_byte = (byte)(0b1000_0000 | message_enum_as_byte);

            // bit 7 is is_on_map flag
            if (is_on_map)
                message_enum_as_byte = (byte)(0b0100_0000 | message_enum_as_byte);

            return message_enum_as_byte;
        }



        private MultiplayerMessageType Decode_MessageTypeWithFlags(
            byte message_and_flags, out bool is_alive, out bool is_on_map)
        {

            // The flags are extracted first, and the mask then leaves the bare message type in
            // bits 0..5.
            is_alive = (message_and_flags & 0b1000_0000) > 0;
            is_on_map = (message_and_flags & 0b0100_0000) > 0;

            message_and_flags &= 0b0011_1111;

            return (MultiplayerMessageType)message_and_flags;
        }

        private ushort Encode_ScoreAndCaptures(
            int score, 
            bool did_capture_zone, 
            int i_zone)
        {

            // The score gets the low 10 bits, 0..1023, and the zone gets the upper 6 bits.
            if (score < 0) score = 0;
            else if (score > 1023) score = 1023;

            // limit i_zone between 0 and 62
            if (i_zone < 0) i_zone = 0;
            // The zone is capped at 62 because it is stored plus one, so the largest stored value
            // is 63, the most six bits hold, and 0 can mean no capture.
            if (i_zone > 62) i_zone = 62;

            if (did_capture_zone) i_zone++;
            else i_zone = 0;

            // For example, score 500 with zone 5 captured gives 500 + (6 << 10) = 6644.
            ushort encoded = (ushort)(score + (i_zone << 10));

            return encoded;

        }

        private void Decode_ScoreAndCaptures(
            ushort encoded_score_and_captures, 
            out int score, 
            out bool did_capture_zone, 
            out int i_zone)
        {
            // Decoding 6644 gives 6644 & 0x3FF = 500, and (6644 & 0xFC00) >> 10 = 6, which is
            // reported as zone 5 captured.
            score = encoded_score_and_captures & 0x03ff;

            int start_flag_number = encoded_score_and_captures & 0b1111_1100_0000_0000;
            start_flag_number = start_flag_number >> 10;

            if (start_flag_number > 0)
            {
                did_capture_zone = true;
                i_zone = start_flag_number - 1;
            }
            else
            {
                did_capture_zone = false;
                i_zone = 0;
            }

        }

        private byte Encode_ZoneCapture_MiscFlag(
            bool did_capture_zone, 
            int i_zone, 
            bool misc_flag)
        {

            // Here the zone is stored directly in bits 0..5, so 0..63 are all usable; the two top
            // bits hold the capture flag and the misc flag.
            if (i_zone < 0) i_zone = 0;
            else if (i_zone > 63) i_zone = 63;

            byte encoded = (byte)i_zone;

            if (did_capture_zone) encoded |= 0b1000_0000;
            if (misc_flag) encoded |= 0b0100_0000;

            return encoded;

        }

        private void Decode_ZoneCapture_MiscFlag(
            byte encoded_message_and_flags, 
            out bool did_capture_zone, 
            out int i_zone, 
            out bool misc_flag)
        {

            // Each flag is read from its own top bit, and masking then leaves the six zone bits.
            did_capture_zone = (encoded_message_and_flags & 0b1000_0000) > 0;
            misc_flag = (encoded_message_and_flags & 0b0100_0000) > 0;
            encoded_message_and_flags &= 0b0011_1111;

            i_zone = (int)encoded_message_and_flags;

        }



        private ushort Encode_FrameCountAndFlags(
            int frame_count, 
            bool flag1, 
            bool flag2)
        {

            if (frame_count < 0) frame_count = 0;
            // The cap of 15000 fits in 14 bits (at most 16383), so the frame count never reaches
            // the two flag bits, 15 and 14.
            if (frame_count > 15000) frame_count = 15000;

            ushort encoded = (ushort)frame_count;
            if (flag1) encoded |= 0b1000_0000__0000_0000;
            if (flag2) encoded |= 0b0100_0000__0000_0000;

            return encoded;
        }

        /* returned is frame count by itself */
        private int Decode_FrameCountAndFlags(
            ushort frame_count_and_flags, 
            out bool flag1, 
            out bool flag2)
        {

            flag1 = (frame_count_and_flags & 0b1000_0000__0000_0000) > 0;
            flag2 = (frame_count_and_flags & 0b0100_0000__0000_0000) > 0;
            // Clearing the two flag bits leaves the 14-bit frame count; a count sent as 15000 or
            // more arrives as 15000.
            frame_count_and_flags &= 0b0011_1111__1111_1111;

            return (int)frame_count_and_flags;
        }

        #endregion

        #region Just for Testing
        void Test_1()
        {
            for (int i = 0; i < 1030; i++)
            {
                bool did_capture_zone = true;
                int i_zone = i % 62;
                bool is_invincible = false;

                int expected_i_zone = 0;
                bool expected_did_capture_zone = false;
                bool expected_is_invincible = false;

                byte quick_pack_data = Encode_ZoneCapture_MiscFlag(
                    did_capture_zone, i_zone, is_invincible);

                Decode_ZoneCapture_MiscFlag(
                    quick_pack_data, out expected_did_capture_zone, out expected_i_zone, out expected_is_invincible);

                i_zone = i_zone;
                expected_i_zone = expected_i_zone;
                did_capture_zone = did_capture_zone;
                expected_did_capture_zone = expected_did_capture_zone;
                is_invincible = is_invincible;
                expected_is_invincible = expected_is_invincible;

            }


        }
        #endregion

    }   // end class
}   // end namespace
