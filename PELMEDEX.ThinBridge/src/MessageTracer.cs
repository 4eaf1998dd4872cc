using System;
using System.Diagnostics;
using System.Text;

namespace PELMEDEX.ThinBridge
{
  internal static class MessageTracer
  {
    internal enum MessageDirection { In, Out };

    /// <summary>
    /// Character budget for the dump; the loop stops after the first line that takes the count past
    /// it.
    /// </summary>
    private const int TruncationThreshold = 1043575;
    private const string TruncationMessage = "[...truncated...]";
    /// <summary>
    /// Level at which the overflow chunks past the truncation point are traced.
    /// </summary>
    private const int OverflowTraceLevel = 91;

    private static readonly int DefaultTraceLevel = I3Trace.TraceLevel_VerboseNote;

    /// <summary>
    /// When messageForHeader is null, the payload is taken to start with a Message header, which is
    /// parsed for the ids and left out of the dump. A payload shorter than a header is dumped whole
    /// at warning level. payloadSize, not payload.Length, bounds the dump.
    /// </summary>
    public static void TraceMessagePayload(MessageDirection messageDirection, byte[] payload, int payloadSize, Message messageForHeader, bool suppressSensitiveDataTracing)
    {
      var effectivePayloadSize = payloadSize;
      var effectivePayloadStartingOffset = 0;

      var traceAtLevel = DefaultTraceLevel;
      bool shouldTracePayloadAsWarning = false;

      var payloadMessage = new Message();

      if (null == messageForHeader)
      {
        if (payload.Length >= Message.GetHeaderSize())
        {
          effectivePayloadSize -= Message.GetHeaderSize();
          effectivePayloadStartingOffset += Message.GetHeaderSize();
          // Clamped when payloadSize is smaller than the header.
          if (effectivePayloadSize < 0)
          {
            effectivePayloadSize = 0;
          }
        }
        else
        {
          traceAtLevel = I3Trace.TraceLevel_Warning;
          shouldTracePayloadAsWarning = true;
        }
      }

      // Returns before any formatting when the topic would drop the trace.
      if (!ShouldTracePayload(traceAtLevel))
      {
        return;
      }

      // Used for the heading only when messageForHeader is null; for a short payload it stays a
      // default Message.
      if (payload.Length >= Message.GetHeaderSize())
      {
        payloadMessage.FromArray(payload, Message.GetHeaderSize());
      }

      // Generated output:
      // |<--          8           2         1 2        3  4       5 6  7  8  9  0 -->|
      // 1056: 4D 53 47 00 00 00 00 07 00 ED 05 02 02 00 2D 01 74 2B 3C 0A 00 00 00 49  MSG.........-.t+<...I
      // {3 nul bytes} + 10 hex digits + 10 bytes + 10 spaces + 10 bytes '\n'

      var maxMessageSize = 43*((effectivePayloadSize/10) + 1) + TruncationMessage.Length + 1;
      // Capacity estimate of 43 characters per 10-byte line plus the truncation text: 25 bytes
      // give 43*3 + 17 + 1 = 147. The cap is one line past the threshold, 1043575 + 43 + 17 + 1 =
      // 1043636.
      var maxTruncationSize = TruncationThreshold + 43 + TruncationMessage.Length + 1;
      if (maxMessageSize > maxTruncationSize)
      {
        maxMessageSize = maxTruncationSize;
      }

      // The caller's message, when given, supplies the heading fields and the ids the filters
      // check.
      var messageToTrace = messageForHeader ?? payloadMessage;

      bool shouldNotTrace, shouldObfuscate;
      string direction;
      if (MessageDirection.In == messageDirection)
      {
        direction = "IN";
        shouldNotTrace = MessageTracingFilters.ShouldNotTraceEvent(messageToTrace.EventID);
        shouldObfuscate = MessageTracingFilters.ShouldObfuscateTraceEvent(messageToTrace.EventID);
      }
      else
      {
        direction = "OUT";
        shouldNotTrace = MessageTracingFilters.ShouldNotTraceRequest(messageToTrace.EventID);
        shouldObfuscate = MessageTracingFilters.ShouldObfuscateTraceRequest(messageToTrace.EventID);
      }

      int messageCapacity;
      // Suppression by a filter or by the caller replaces the dump with a marker, so the buffer
      // only needs room for that marker.
      if (shouldNotTrace || suppressSensitiveDataTracing)
      {
        messageCapacity = "##Suppressed##".Length;
      }
      else
      {
        messageCapacity = maxMessageSize;
      }

      var truncated = false;
      var truncatedSize = 0;

      var totalChars = 0;
      var traceMessage = new StringBuilder(messageCapacity);

      if (shouldNotTrace || suppressSensitiveDataTracing)
      {
        traceMessage.Append("##Suppressed##");
      }
      else
      {
        for (var currentPayload = 0; currentPayload < effectivePayloadSize; currentPayload += 10)
        {
          var length = 10;
          // The last line may be short: 25 bytes give lines of 10, 10 and 5.
          if ((currentPayload + 10) > effectivePayloadSize) length = effectivePayloadSize - currentPayload;
          var tempString = BitHelper.ToString(payload, effectivePayloadStartingOffset + currentPayload, length, true);
          traceMessage.Append(tempString);
          // Pads a short line so its ASCII column lines up with full lines: 2 spaces after 10
          // bytes, 3*(10-5)+2 = 17 after 5.
          int spaces = 3*(10 - length) + 2;
          if (spaces <= 1)
          {
            // Special case, avoids possible tracing formatting issues that are not understood.
            spaces = 2; // Ensure meager separation.
					}

          traceMessage.Append(' ', spaces);

          for (var currentAscii = 0; currentAscii < length; currentAscii++)
          {
            var currentByte = payload[effectivePayloadStartingOffset + currentPayload + currentAscii];
            // Printable ASCII from 0x20 to 0x7E is shown as it is, and every other byte as a dot.
            if (0x20 <= currentByte && currentByte <= 0x7e)
            {
              traceMessage.Append((char) (currentByte));
            }
            else
            {
              traceMessage.Append('.');
            }
          }
          traceMessage.Append('\n');

          // Counts a fixed 43 per line, whatever was actually appended.
          totalChars += 43;

          if (totalChars > TruncationThreshold)
          {
            traceMessage.Append(TruncationMessage);
            truncated = true;
            truncatedSize = currentPayload;
            break;
          }
        }
      }

      // A suppressed trace is never truncated, so it always uses the short format.
      if (shouldNotTrace || !truncated)
      {
        TraceAsWarningOrVerbose(shouldObfuscate, shouldTracePayloadAsWarning, "{} ot={} oi={} ei={} ci={} [size={}]\n{}",
          direction, messageToTrace.ObjectType, messageToTrace.ObjectID,
          messageToTrace.EventID, messageToTrace.CorrelationID, effectivePayloadSize, traceMessage);
      }
      else
      {
        TraceAsWarningOrVerbose(shouldObfuscate, shouldTracePayloadAsWarning, "{} ot={} oi={} ei={} ci={} [size={}, truncated_size={}]\n{}",
          direction, messageToTrace.ObjectType, messageToTrace.ObjectID,
          messageToTrace.EventID, messageToTrace.CorrelationID, effectivePayloadSize, truncatedSize, traceMessage.ToString());

        // Bytes past the dump are traced only when level 91 is on, in chunks of up to 521787
        // bytes, each byte widened to a char with no hex formatting.
        if (TraceTopics.BridgeClient.should_trace(OverflowTraceLevel))
        {
          // 521787 + extra payload language + message ID + message header + serious protocol wrapping will be below the trace limit.
          const int iMaxChars = 521787;

          // totalChars / 43 is the number of lines dumped, so this is the index of the first byte
          // left out, for example the offset plus 242700.
          var overflowIndex = effectivePayloadStartingOffset + ((totalChars / 43) * 10);
          var overflowCount = 1;

          // Chunk total shown as the second number in each heading, rounded to the nearest whole
          // count.
          var messageParts = (int)Math.Round((effectivePayloadSize - overflowIndex) / (double)iMaxChars);

          while (overflowIndex < effectivePayloadSize)
          {
            // The same builder is cleared and reused for each chunk.
            traceMessage.Length = 0;
            var charsToTrace = Math.Min(effectivePayloadSize - overflowIndex, iMaxChars);
            var chars = new char[charsToTrace];
            for (var i = 0; i < charsToTrace; i++)
            {
              chars[i] = (char)payload[overflowIndex + i];
            }

            traceMessage.Append(chars);
            overflowIndex += charsToTrace;

            if (shouldObfuscate)
              TraceTopics.BridgeClientPayload.note_at_level(OverflowTraceLevel, "Overflow #{}/{}:\n{}", I3Trace.obfuscated(), overflowCount, messageParts, traceMessage);
            else
              TraceTopics.BridgeClientPayload.note_at_level(OverflowTraceLevel, "Overflow #{}/{}:\n{}", overflowCount, messageParts, traceMessage);
            ++overflowCount;
          }
        }
      }
    }

    private static void TraceAsWarningOrVerbose(bool obfuscate, bool shouldTraceAsWarning, string format, params object[] data)
    {
      var traceData = data;
      if (obfuscate)
      {
        traceData = new object[data.Length+1];
        traceData[0] = I3Trace.obfuscated();
        Array.Copy(data, 0, traceData, 1, data.Length);
      }

      if (shouldTraceAsWarning)
      {
        TraceTopics.BridgeClientPayload.warning(new StackFrame(1,true), format, traceData);
      }
      else
      {
        TraceTopics.BridgeClientPayload.verbose(new StackFrame(1, true), format, traceData);
      }
    }

    /// <summary>
    /// Lets callers test the default level before gathering anything to trace.
    /// </summary>
    public static bool DefaultShouldTracePayload
    {
      get { return ShouldTracePayload(DefaultTraceLevel); }
    }

    private static bool ShouldTracePayload(int traceAtLevel)
    {
      return TraceTopics.BridgeClientPayload.should_trace(traceAtLevel);
    }
  }
}
