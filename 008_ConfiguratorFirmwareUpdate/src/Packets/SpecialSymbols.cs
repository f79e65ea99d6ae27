namespace Configurator.Firmware.Update.Packets;

/// <summary>
/// The byte base lets each member be written straight onto the serial link.
/// </summary>
internal enum SpecialSymbols : byte
{
    NULL = 0x00, //null    
    SOH = 0x01, //start of header  
    STX = 0x02, //start of text
    ETX = 0x03,         //end of text
    EOT = 0x04,//end of transmission
    ACK = 0x06,//positive acknowledgement
    NACK = 0x15,//negative acknowledgement
    CAN = 0x18,//Cancel
    SUB = 0x1A,//Substitute
    /// <summary>
    /// Byte 0x43 is also sent as a reply, not only used as a letter.
    /// </summary>
    C = 0x43,  //Letter "C"
}
