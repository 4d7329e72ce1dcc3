#!/usr/bin/env python3
"""Writes the placeholder XACT project files the game loads in ScreenManager.Initialize:

    audio.xgs  (AudioEngine: the global settings with the categories "Default" and "SoundFX")
    wb.xwb     (WaveBank "wb": one short silent 16-bit PCM wave per cue, in memory, not streaming)
    sb.xsb     (SoundBank "sb": one simple cue per name below, each playing its own wave)

The layout holds the fields that MonoGame 3.8.6 reads (all little-endian).
The sounds are silence: the original audio is not part of this repository.

Usage: python3 make_xact.py [output folder]   (default: the folder of this script)
"""
import os
import struct
import sys

# Every cue the game asks the sound bank for (GetCue/PlayCue in src/*.cs), in bank order.
CUES = [
    "321go", "shortSwoosh", "thud", "meaty", "scribble", "cashRegister", "drumRoll",
    "fanfare", "applause", "coin", "coins", "singleShot", "fart", "swoosh",
    "metalscrape", "winner",
]

# Categories of the global settings; the game looks up "Default" and "SoundFX".
CATEGORIES = ["Default", "SoundFX"]
SOUND_CATEGORY = CATEGORIES.index("SoundFX")

WAVE_BANK_NAME = "wb"
SOUND_BANK_NAME = "sb"

SAMPLE_RATE = 22050
CHANNELS = 1
BITS = 16
DURATION_SAMPLES = SAMPLE_RATE // 10  # 0.1 s of silence per wave

TOOL_VERSION = 46
XGS_FORMAT_VERSION = 42
XWB_FORMAT_VERSION = 44
XSB_FORMAT_VERSION = 43
PLATFORM = 1
VOLUME_0DB = 180


def name64(name):
    data = name.encode("ascii")
    if len(data) >= 64:
        raise ValueError("name too long: " + name)
    return data + b"\0" * (64 - len(data))


def cstrings(names):
    return b"".join(n.encode("ascii") + b"\0" for n in names)


def make_xgs():
    header_size = 77
    category_records = b"".join(
        struct.pack("<BHHBHBB",
                    255,          # max instances: unlimited
                    0, 0,         # fade in / fade out (ms)
                    0,            # instance flags
                    0xFFFF,       # parent category: none
                    VOLUME_0DB,   # volume
                    2)            # visibility flags
        for _ in CATEGORIES)
    assert len(category_records) == 10 * len(CATEGORIES)
    category_names = cstrings(CATEGORIES)

    categories_offset = header_size
    variables_offset = categories_offset + len(category_records)  # no variable records
    category_names_offset = variables_offset
    variable_names_offset = category_names_offset + len(category_names)

    header = b"XGSF"
    header += struct.pack("<HHH", TOOL_VERSION, XGS_FORMAT_VERSION, 0)
    header += struct.pack("<II", 0, 0)
    header += struct.pack("<B", PLATFORM)
    header += struct.pack("<HH", len(CATEGORIES), 0)  # categories, variables
    header += struct.pack("<HH", 0, 0)
    header += struct.pack("<H", 0)                    # RPC curves
    header += struct.pack("<H", 0)                    # DSP presets
    header += struct.pack("<H", 0)                    # DSP parameters
    header += struct.pack("<I", categories_offset)
    header += struct.pack("<I", variables_offset)
    header += struct.pack("<IIII", 0, 0, 0, 0)
    header += struct.pack("<I", category_names_offset)
    header += struct.pack("<I", variable_names_offset)
    header += struct.pack("<I", 0)                    # RPC curves offset
    header += struct.pack("<I", 0)
    header += struct.pack("<I", 0)                    # DSP presets offset
    assert len(header) == header_size
    return header + category_records + category_names


def make_xwb():
    header_size = 52
    bank_data_size = 96
    entry_size = 24
    block_align = CHANNELS * BITS // 8
    wave_bytes = DURATION_SAMPLES * block_align
    count = len(CUES)

    fmt = (0                                   # codec: PCM
           | (CHANNELS << 2)
           | (SAMPLE_RATE << 5)
           | (block_align << 23)
           | ((1 if BITS == 16 else 0) << 31))

    entries = b""
    for i in range(count):
        entries += struct.pack("<IIIIII",
                               DURATION_SAMPLES << 4,
                               fmt,
                               i * wave_bytes,  # play offset in the wave-data segment
                               wave_bytes,      # play length
                               0, 0)            # loop start / length
    assert len(entries) == entry_size * count
    wave_data = b"\0" * (wave_bytes * count)

    bank_data = struct.pack("<II", 0, count) + name64(WAVE_BANK_NAME)
    bank_data += struct.pack("<iiiIQ", entry_size, 64, 4, 0, 0)
    assert len(bank_data) == bank_data_size

    bank_offset = header_size
    entries_offset = bank_offset + bank_data_size
    wave_data_offset = entries_offset + len(entries)
    assert wave_data_offset % 4 == 0

    header = b"WBND" + struct.pack("<ii", TOOL_VERSION, XWB_FORMAT_VERSION)
    header += struct.pack("<ii", bank_offset, bank_data_size)
    header += struct.pack("<ii", entries_offset, len(entries))
    header += struct.pack("<ii", 0, 0)   # seek tables
    header += struct.pack("<ii", 0, 0)   # entry names
    header += struct.pack("<ii", wave_data_offset, len(wave_data))
    assert len(header) == header_size
    return header + bank_data + entries + wave_data


def make_xsb():
    header_size = 74
    count = len(CUES)
    cue_names = cstrings(CUES)

    bank_name_offset = header_size
    wave_bank_names_offset = bank_name_offset + 64
    simple_cues_offset = wave_bank_names_offset + 64
    sounds_offset = simple_cues_offset + 5 * count
    cue_names_offset = sounds_offset + 12 * count

    simple_cues = b"".join(struct.pack("<BI", 0, sounds_offset + 12 * i) for i in range(count))
    sounds = b"".join(
        struct.pack("<BHBhBHHB",
                    0,               # flags: simple sound
                    SOUND_CATEGORY,  # category index in audio.xgs
                    VOLUME_0DB,
                    0,               # pitch
                    0,               # priority
                    12,              # entry length
                    i,               # track: the wave's index in the bank
                    0)               # wave bank index
        for i in range(count))
    assert len(simple_cues) == 5 * count and len(sounds) == 12 * count

    header = b"SDBK"
    header += struct.pack("<HHH", TOOL_VERSION, XSB_FORMAT_VERSION, 0)
    header += struct.pack("<II", 0, 0)
    header += struct.pack("<B", PLATFORM)
    header += struct.pack("<HH", count, 0)       # simple cues, complex cues
    header += struct.pack("<H", 0)
    header += struct.pack("<H", count)           # total cues
    header += struct.pack("<B", 1)               # wave banks
    header += struct.pack("<H", count)           # sounds
    header += struct.pack("<H", len(cue_names))  # cue-name block length
    header += struct.pack("<H", 0)
    header += struct.pack("<I", simple_cues_offset)
    header += struct.pack("<I", 0)               # complex cues offset (none)
    header += struct.pack("<I", cue_names_offset)
    header += struct.pack("<III", 0, 0, 0)
    header += struct.pack("<I", wave_bank_names_offset)
    header += struct.pack("<II", 0, 0)           # cue-name hash table / values
    header += struct.pack("<I", sounds_offset)
    assert len(header) == header_size
    return (header + name64(SOUND_BANK_NAME) + name64(WAVE_BANK_NAME)
            + simple_cues + sounds + cue_names)


def main():
    out = sys.argv[1] if len(sys.argv) > 1 else os.path.dirname(os.path.abspath(__file__))
    os.makedirs(out, exist_ok=True)
    for filename, data in (("audio.xgs", make_xgs()), ("wb.xwb", make_xwb()), ("sb.xsb", make_xsb())):
        with open(os.path.join(out, filename), "wb") as f:
            f.write(data)
        print("wrote %s (%d bytes)" % (os.path.join(out, filename), len(data)))


if __name__ == "__main__":
    main()
