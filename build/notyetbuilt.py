#!/usr/bin/env python3
"""Rewrites build/NotYetBuilt.props: builds CaldaNex.csproj with every file of src/ that is not
listed (or, with --all, with every file), then lists each file that fails, until the rest builds.
Run from the checkout's root: python3 build/notyetbuilt.py [--all]"""
import os, re, subprocess, sys

PROPS = "build/NotYetBuilt.props"
ERR = re.compile(r"^(.*?)\(\d+,\d+\): error (CS\d+): (.*?) \[")


def write(excluded):
    lines = "".join(f'    <Compile Remove="{p}" />\n' for p in sorted(excluded))
    with open(PROPS, "w") as f:
        f.write("<Project>\n  <!-- Files of src/ that do not compile yet; build/notyetbuilt.py rewrites this list. -->\n"
                f"  <ItemGroup>\n{lines}  </ItemGroup>\n</Project>\n")


def read():
    if not os.path.exists(PROPS):
        return set()
    return set(re.findall(r'Remove="([^"]+)"', open(PROPS).read()))


def build():
    out = subprocess.run(["dotnet", "build", "CaldaNex.csproj", "-nologo", "-v", "q", "-clp:NoSummary"],
                         capture_output=True, text=True).stdout
    files, other = set(), []
    root = os.getcwd() + "/"
    for line in out.splitlines():
        m = ERR.match(line.strip())
        if not m:
            if ": error " in line:
                other.append(line)
            continue
        path = m.group(1).replace(root, "")
        if path.startswith("src/"):
            files.add(path)
        else:
            other.append(line)
    return files, other


def main():
    excluded = set() if "--all" in sys.argv else read()
    while True:
        write(excluded)
        failing, other = build()
        if other:
            print("\n".join(sorted(set(other))))
            sys.exit("errors outside src/: mend them first")
        if not failing:
            break
        print(f"{len(failing)} more files fail", flush=True)
        excluded |= failing
    total = sum(1 for _, _, fs in os.walk("src") for f in fs if f.endswith(".cs"))
    print(f"{total - len(excluded)} of {total} files of src/ build; {len(excluded)} listed in {PROPS}")


if __name__ == "__main__":
    main()
